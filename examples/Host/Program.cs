// Does the host's part for the add-in, and no more: opens a host database (the stand-in in stubs/Soneta)
// holding the company's seal, logs in, lists the registered actions, or runs the one named on the
// command line and prints its message and the trace.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Soneta.Business;
using Soneta.Business.App;
using Soneta.Business.UI;
using Soneta.Core;

// Sets the Polish culture for the current thread and any new ones, and sends trace output to the
// console. It stores the seal, then collects each public method marked with ActionAttribute on
// every worker type that the add-in assembly declares through WorkerAttribute. With no arguments
// it lists those actions and returns 0. With a path it runs the matching action and returns 0,
// even when the action throws; it returns 1 when no action matches.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
Trace.Listeners.Add(new ConsoleTraceListener());

Login login = new Database("Demo").Login("Administrator");
using (Session s = login.CreateSession(false, false))
{
    // The seal is committed and the session saved before the action's session is created, so that
    // later session starts from the stored values.
    using (ITransaction t = s.Logout(true))
    {
        var seal = CoreModule.GetInstance(s).Config.Firma.Pieczątka;
        seal.Nazwa = "Firma Demo Sp. z o.o.";
        seal.NIP = "5260250274";
        seal.EuVAT = "PL5260250274";
        seal.Adres.Miejscowosc = "Warszawa";
        seal.Adres.KodPocztowyS = "00-001";
        seal.Adres.Ulica = "Prosta 1";
        t.Commit();
    }
    s.Save();
}

var actions = new List<(Type worker, MethodInfo method, ActionAttribute action)>();
foreach (WorkerAttribute w in typeof(TeldaRia.Extender.DravevanSaldeoContext).Assembly.GetCustomAttributes<WorkerAttribute>())
    foreach (MethodInfo m in w.WorkerType.GetMethods())
        if (m.GetCustomAttribute<ActionAttribute>() is ActionAttribute a)
            actions.Add((w.WorkerType, m, a));

if (args.Length == 0)
{
    foreach (var a in actions)
        Console.WriteLine($"{a.action.Path}\t({a.worker.Name}.{a.method.Name})");
    return 0;
}

// FirstOrDefault gives a default tuple with a null worker when no path matches, and the next check
// catches that case. When several actions share a path, the first one collected wins.
var chosen = actions.FirstOrDefault(a => a.action.Path == args[0]);
if (chosen.worker == null)
{
    Console.WriteLine("Nie ma takiej akcji: " + args[0]);
    return 1;
}
using (Session session = login.CreateSession((chosen.action.Mode & ActionMode.ReadOnlySession) != 0, false))
{
    Context context = Context.Empty.Clone(session);
    // A constructor taking Context is preferred. Otherwise the worker type must have a
    // parameterless constructor.
    object worker = chosen.worker.GetConstructor(new[] { typeof(Context) }) != null
        ? Activator.CreateInstance(chosen.worker, context)
        : Activator.CreateInstance(chosen.worker);
    // Only properties marked ContextAttribute are filled. A Session property gets this session, a
    // type with a Context constructor gets a new instance built on this context, and any other
    // property stays unset.
    foreach (PropertyInfo p in chosen.worker.GetProperties().Where(p => p.IsDefined(typeof(ContextAttribute))))
    {
        if (p.PropertyType == typeof(Session))
            p.SetValue(worker, session);
        else if (p.PropertyType.GetConstructor(new[] { typeof(Context) }) != null)
            p.SetValue(worker, Activator.CreateInstance(p.PropertyType, context));
    }
    try
    {
        object result = chosen.method.Invoke(worker, null);
        if (result is MessageBoxInformation msg)
            Console.WriteLine($"[{msg.Type}] {msg.Caption}\n{msg.Text}");
        else
            Console.WriteLine(result);
    }
    catch (TargetInvocationException e)
    {
        // Invoke wraps whatever the action throws, so the inner exception is the one reported.
        Console.WriteLine($"[{e.InnerException.GetType().Name}] {e.InnerException.Message}");
    }
}
return 0;
