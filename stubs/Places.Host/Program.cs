// The short start of Places on this machine: does the phone's part (see HostPlatform) and runs
// until stopped. Ctrl+C sends the app to the background (OnSleep) and ends the run.
using System;
using System.Threading;
using Places.Host;

HostPlatform.Init();
var app = new Places.App();
HostPlatform.Start(app);

var stopped = new ManualResetEventSlim();
Console.CancelKeyPress += (sender, e) =>
{
    e.Cancel = true;
    stopped.Set();
};
AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.Set();
stopped.Wait();
app.SendSleep();
