using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Alexa.Extensions;

namespace AsAlexaStateHandler.Example
{
    /// <summary>
    /// Does the Alexa client's part: composes the plug-ins of its folder through MEF and forwards
    /// each state named on the command line to each of them.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            List<WeakReference> released = Run(args).GetAwaiter().GetResult();
            // .NET runs no finalizers at exit; the plug-in's finalizer releases the LED device. The
            // pool thread that finished the last state change may hold a plug-in a moment longer.
            while (released.Exists(handler => handler.IsAlive))
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static async Task<List<WeakReference>> Run(string[] args)
        {
            var released = new List<WeakReference>();
            using (var container = new CompositionContainer(new DirectoryCatalog(AppContext.BaseDirectory)))
            {
                foreach (IAlexaStateHandler handler in container.GetExportedValues<IAlexaStateHandler>())
                {
                    released.Add(new WeakReference(handler));
                    foreach (string state in args)
                    {
                        await handler.OnStateChangedAsync(Enum.Parse<AlexaState>(state));
                    }
                }
            }
            return released;
        }
    }
}
