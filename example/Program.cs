using System;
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
            Run(args).GetAwaiter().GetResult();
            // .NET runs no finalizers at exit; the plug-in's finalizer releases the LED device.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static async Task Run(string[] args)
        {
            using (var container = new CompositionContainer(new DirectoryCatalog(AppContext.BaseDirectory)))
            {
                foreach (IAlexaStateHandler handler in container.GetExportedValues<IAlexaStateHandler>())
                {
                    foreach (string state in args)
                    {
                        await handler.OnStateChangedAsync(Enum.Parse<AlexaState>(state));
                    }
                }
            }
        }
    }
}
