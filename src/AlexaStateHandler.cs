using System;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace AsAlexaStateHandler
{
    /// <summary>
    /// Definition of own implementation of a Alexa State Handler.
    /// </summary>
    [Export(typeof(Alexa.Extensions.IAlexaStateHandler))]
    public class AlexaStateHandler : Alexa.Extensions.IAlexaStateHandler
    {
        private wInitializeAlexaLedDevice pInitializeAlexaLedDevice;
        private wUninitializeAlexaLedDevice pUninitializeAlexaLedDevice;
        private wCallAlexaLedDevice pCallAlexaLedDevice;

        /// <summary>
        /// IntPtr.Zero marks "not loaded" for the guards in this class.
        /// </summary>
        private IntPtr m_pDll = IntPtr.Zero;
        private IntPtr m_pFuncInit = IntPtr.Zero;
        private IntPtr m_pFuncUninit = IntPtr.Zero;
        private IntPtr m_pFuncCall = IntPtr.Zero;

        /// <summary>
        /// Constructor. Get pointers to the exported Functions and call the
        /// function to initialize the LED output device.
        /// </summary>
        AlexaStateHandler()
        {
            // create Path and file name to LED Dll. Expected in same folder as Executable. 
            string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // If the path has no backslash, last is -1, the copied length is 0, and only the file
            // name is passed to LoadLibrary. For "C:\App\Plugin.dll", last is 6 and "C:\App\" is
            // kept, trailing backslash included.
            int last = location.LastIndexOf('\\');
            // Copies the folder part of the path, including its trailing separator, into a builder
            // with an initial capacity of 260.
            StringBuilder path = new StringBuilder(location, 0, last + 1, 260);
            path.Append("AsAlexaStateLed.dll");

            // try to load library
            m_pDll = Win32Methods.LoadLibrary(path.ToString());
            // If loading fails, every pointer stays zero, so initialization, state calls and
            // cleanup are all skipped.
            if (m_pDll != IntPtr.Zero)
            {
                // try to get functions.
                m_pFuncInit = Win32Methods.GetProcAddress(m_pDll, "InitializeAlexaLedDevice");
                // Each export is checked on its own, so a missing function disables only its own
                // step.
                if (m_pFuncInit != IntPtr.Zero)
                {
                    // convert the function pointer to an delegate that can be called as an member function.
                    this.pInitializeAlexaLedDevice = (wInitializeAlexaLedDevice)Marshal.GetDelegateForFunctionPointer(m_pFuncInit, typeof(wInitializeAlexaLedDevice));
                }

                m_pFuncUninit = Win32Methods.GetProcAddress(m_pDll, "UninitializeAlexaLedDevice");
                if (m_pFuncUninit != IntPtr.Zero)
                {
                    // convert the function pointer to an delegate that can be called as an member function.
                    this.pUninitializeAlexaLedDevice = (wUninitializeAlexaLedDevice)Marshal.GetDelegateForFunctionPointer(m_pFuncUninit, typeof(wUninitializeAlexaLedDevice));
                }

                m_pFuncCall = Win32Methods.GetProcAddress(m_pDll, "CallAlexaLedDevice");
                if (m_pFuncCall != IntPtr.Zero)
                {
                    // convert the function pointer to an delegate that can be called as an member function.
                    this.pCallAlexaLedDevice = (wCallAlexaLedDevice)Marshal.GetDelegateForFunctionPointer(m_pFuncCall, typeof(wCallAlexaLedDevice));
                }

                // call initialize if function is available
                if (m_pFuncInit != IntPtr.Zero)
                {
                    // Initialization runs only after all lookups, so the device is started once
                    // per constructed handler.
                    this.pInitializeAlexaLedDevice();
                }
            }
        }

        /// <summary>
        /// Destructor. Uninitialize LED output device and free the DLL handle
        /// </summary>
        ~AlexaStateHandler()
        {
            // When loading failed, there is nothing to uninitialize or free.
            if (m_pDll != IntPtr.Zero)
            {
                if (m_pFuncUninit != IntPtr.Zero)
                {
                    this.pUninitializeAlexaLedDevice();
                }

                // The device is uninitialized first, because the delegate points into this module
                // and cannot be called once the library is freed.
                Win32Methods.FreeLibrary(m_pDll);

                // The handle and pointers are cleared so the guards treat the library as unloaded
                // from here on.
                m_pDll = IntPtr.Zero;
                m_pFuncInit = IntPtr.Zero;
                m_pFuncUninit = IntPtr.Zero;
                m_pFuncCall = IntPtr.Zero;
            }
        }

        /// <summary>
        /// This Method is called when the current State of the Alexa Client has been changed.
        /// </summary>
        /// <param name="newState"> new AlexaState that has been changed</param>
        /// <returns></returns>
        public async Task OnStateChangedAsync(Alexa.Extensions.AlexaState newState)
        {
            // A zero pointer means the library or its call export is absent, and the state change
            // is then ignored.
            if (m_pFuncCall != IntPtr.Zero)
            {
                // Convert.ToInt32 passes the enum's numeric value to the device. Task.Run moves
                // the native call off the caller's thread so the awaiting state notification does
                // not block on it.
                await Task.Run(() => this.pCallAlexaLedDevice(Convert.ToInt32(newState)));
            }
        }

        /// <summary>
        /// Delegate for import the LED functions.
        /// </summary>
        /// <returns>true if the LED device was successfully called</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool wInitializeAlexaLedDevice();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool wUninitializeAlexaLedDevice();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool wCallAlexaLedDevice(int uiState);
    }

    static class Win32Methods
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string lpLibFileName);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);
    }
}
