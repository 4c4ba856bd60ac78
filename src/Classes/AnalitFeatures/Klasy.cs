/*
 * Gives XmlSerializer the shape of a dimensions document. A ROOT element in no namespace holds a
 * DIMENSIONS element, and each DIMENSION child carries NAME, CODE, TYPE, ADDITIONAL_CODE and a
 * DIMENSION_VALUES element listing DIMENSION_VALUE entries. Each property only reads or writes its
 * backing field, so checking and conversion are left to the code that uses these objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TeldaRia.Classes.AnalitFeatures
{
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ROOT
    {
        /// <summary>
        /// A document without a DIMENSIONS element leaves this null rather than empty, so code that
        /// reads it must test for null before iterating. DebuggerStepThrough on ROOT makes the
        /// debugger step over these accessors, while the other classes here are still stepped into.
        /// </summary>
        private List<DIMENSION> dIMENSIONSField;

        /// <summary>
        /// XmlArrayItem makes DIMENSIONS a wrapper element and maps each DIMENSION child to one
        /// list item, kept in document order. The serializer does not add children with other names
        /// to the list.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("DIMENSION", typeof(DIMENSION))]
        public List<DIMENSION> DIMENSIONS
        {
            get
            {
                return this.dIMENSIONSField;
            }
            set
            {
                this.dIMENSIONSField = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class DIMENSION
    {
        /// <summary>
        /// Every DIMENSION field is a string, so a code such as "007" keeps its leading zeros. A
        /// child element missing from the input leaves its field null, while an empty element gives
        /// an empty string.
        /// </summary>
        private string nAMEField;

        private string cODEField;

        private string tYPEField;

        private string aDDITIONAL_CODEField;

        private List<DIMENSION_VALUE> dIMENSION_VALUESField;

        /// <summary>
        /// Unqualified form reads and writes the element without a namespace, matching ROOT's empty
        /// namespace.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NAME
        {
            get
            {
                return this.nAMEField;
            }
            set
            {
                this.nAMEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CODE
        {
            get
            {
                return this.cODEField;
            }
            set
            {
                this.cODEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string TYPE
        {
            get
            {
                return this.tYPEField;
            }
            set
            {
                this.tYPEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ADDITIONAL_CODE
        {
            get
            {
                return this.aDDITIONAL_CODEField;
            }
            set
            {
                this.aDDITIONAL_CODEField = value;
            }
        }

        /// <summary>
        /// Holds this dimension's values in the order their DIMENSION_VALUE elements appear. As
        /// with DIMENSIONS, the list is null when the wrapper element is absent.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("DIMENSION_VALUE", typeof(DIMENSION_VALUE))]
        public List<DIMENSION_VALUE> DIMENSION_VALUES
        {
            get
            {
                return this.dIMENSION_VALUESField;
            }
            set
            {
                this.dIMENSION_VALUESField = value;
            }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public partial class DIMENSION_VALUE
    {
        private string cODEField;

        private string dESCRIPTIONField;

        /// <summary>
        /// IS_ACTIVE is kept as raw text, not a bool, so spellings such as "true" or "1" reach the
        /// caller unchanged and must be interpreted there.
        /// </summary>
        private string iS_ACTIVEField;

        private string aDDITIONAL_CODEField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CODE
        {
            get
            {
                return this.cODEField;
            }
            set
            {
                this.cODEField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DESCRIPTION
        {
            get
            {
                return this.dESCRIPTIONField;
            }
            set
            {
                this.dESCRIPTIONField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IS_ACTIVE
        {
            get
            {
                return this.iS_ACTIVEField;
            }
            set
            {
                this.iS_ACTIVEField = value;
            }
        }

        /// <summary>
        /// This ADDITIONAL_CODE belongs to the value and is read from inside DIMENSION_VALUE,
        /// separately from the dimension's own ADDITIONAL_CODE.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ADDITIONAL_CODE
        {
            get
            {
                return this.aDDITIONAL_CODEField;
            }
            set
            {
                this.aDDITIONAL_CODEField = value;
            }
        }
    }
}
