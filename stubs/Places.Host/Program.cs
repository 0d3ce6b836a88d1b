// The short start of Places on this machine: does the phone's part (see HostPlatform) and runs
// until stopped (Ctrl+C).
using System.Threading;
using Places.Host;

HostPlatform.Init();
HostPlatform.Start(new Places.App());
Thread.Sleep(Timeout.Infinite);
