// Starts the plug-in in the example host.
using System;

Host.Start();
Host.Stop();
