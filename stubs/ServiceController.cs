// Stand-in for the Windows Service Control Manager (System.ServiceProcess.ServiceController), which Mono
// does not implement on Linux. Services are kept where Windows keeps them, under
// HKLM\SYSTEM\CurrentControlSet\Services\<name> (DisplayName, ImagePath; Mono emulates the registry, see
// MONO_REGISTRY_PATH); a service's state is the DWORD value Status. Starting or stopping a service only
// changes that state: no service program is run.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController
    {
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services";

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; private set; }

        public string DisplayName
        {
            get { return Convert.ToString(ReadValue("DisplayName", ServiceName)); }
        }

        public ServiceControllerStatus Status
        {
            get { return (ServiceControllerStatus)Convert.ToInt32(ReadValue("Status", (int)ServiceControllerStatus.Stopped)); }
        }

        public static ServiceController[] GetServices()
        {
            List<ServiceController> services = new List<ServiceController>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey))
            {
                if (key != null)
                {
                    foreach (string name in key.GetSubKeyNames())
                        services.Add(new ServiceController(name));
                }
            }
            return services.ToArray();
        }

        public void Start()
        {
            // Sets Running at once, even when the service already runs, where the Windows
            // ServiceController throws InvalidOperationException. Likewise, Stop never fails for a
            // service that is already stopped.
            WriteStatus(ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            WriteStatus(ServiceControllerStatus.Stopped);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.Now + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.Now > end)
                    throw new System.TimeoutException(string.Format("Service {0} did not reach status {1}.", ServiceName, desiredStatus));
                Thread.Sleep(250);
            }
        }

        private object ReadValue(string valueName, object defaultValue)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey + "\\" + ServiceName))
            {
                if (key == null)
                    throw new InvalidOperationException(string.Format("Service {0} was not found on computer '.'.", ServiceName));
                return key.GetValue(valueName, defaultValue);
            }
        }

        private void WriteStatus(ServiceControllerStatus status)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey + "\\" + ServiceName, true))
            {
                if (key == null)
                    throw new InvalidOperationException(string.Format("Cannot open {0} service on computer '.'.", ServiceName));
                key.SetValue("Status", (int)status, RegistryValueKind.DWord);
            }
        }
    }
}
