/*
 * Turns a rapid double trigger into debug mode. Each HandleDebug call increments a counter, and
 * the first call starts a MasterTimer. When the timer's callback runs, exactly two calls enables
 * debug, and the counter and timer are reset either way.
 */
using App.Platform;
using App.Platform.Api.Network;
using App.Platform.Ioc;
using App.Platform.Services.Navigation;
using App.Platform.Utils;
using Brasalia.Core;
using System;

namespace App.Platform.Services
{
    [Provides(typeof(IDebugService), Singleton = true)]
    public class DebugService : IDebugService
    {
        private int _debugCounter = 0;
        private MasterTimer _debugTimer = null;

        public void HandleDebug()
        {
            _debugCounter++;

            if (_debugTimer == null)
            {
                _debugTimer = new MasterTimer((status) =>
                {
                    // Only exactly two calls counts, so three or more calls before the callback
                    // also miss.
                    if (_debugCounter == 2)
                    {
                        OnDebugEnabled();
                    }

                    _debugCounter = 0;
                    _debugTimer?.Dispose();
                    _debugTimer = null;
                }, 1000, -1);
            }
        }

        private async void OnDebugEnabled()
        {
            var dialogService = Resolver.Resolve<IDialogService>();
            await dialogService.PushConfirmationPopup("Alert", "Debug mode has activated. Now you can connect device to Charles Proxy.");

            var serviceClient = Resolver.Resolve<IServiceClient>();
            // After the user confirms the popup, the service client is reset with
            // ResetClient(true).
            serviceClient.ResetClient(true);
        }
    }
}
