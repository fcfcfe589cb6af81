/*
 * Lists the remote surface clients that have an IP address on a wheel in knob slot 3, and
 * disconnects the one selected. Refresh builds the clients list and the wheel labels in the same
 * order, so a wheel index points straight at an entry in clients. Selecting an entry requests
 * removal of that client and then refreshes the page.
 */
using OxygenEngine;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenProxy;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class ServicePage2 : AbstractChannelsStatusPage
    {
        /// <summary>
        /// Parallel to the wheel labels; rebuilt on every Refresh and read by KickClient.
        /// </summary>
        private List<WebSocketConnection> clients;

        public ServicePage2()
        {
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.software);
            this.LabelSlot3 = "KICK REMOTE CLIENT";
        }

        public override void Refresh()
        {
            if (Mixer == null)
                return;

            this.clients = new List<WebSocketConnection>();
            var list = new List<string>();

            foreach (var c in Mixer.SystemState.RemoteSurfaceClients)
            {
                // Clients with a null or empty IP address are skipped in both lists, so the two
                // stay aligned.
                if (string.IsNullOrEmpty(c.IpAddress))
                    continue;
                clients.Add(c);
                list.Add(c.IpAddress);
            }    

            controllers.Clear();
            var wheel = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel1");
            wheel.WheelValues = list;
            wheel.SetIntValueDelegate = (v) =>
            {
                KickClient(v);
            };
            wheel.UpdateValueInternally = true;
            wheel.RestoreSaveValueOnDispose = false;
            controllers.Add(3, wheel);
            this.ctrlSlot3 = wheel;

            base.Refresh();
            wheel.Initialize();

        }


        private void KickClient(int clientIndex)
        {
            if (this.clients == null)
                return;
            // Indexes past the end of the captured list are ignored.
            if (clientIndex >= clients.Count)
                return;
            if (Mixer == null)
                return;

            // Removal is requested by the client's own Index property, not its position in the
            // list. Refresh then rebuilds the wheel from the current client set.
            Mixer.SystemState.RemoveRemoteSurfaceClient = clients[clientIndex].Index;

            Refresh();
        }

    }
}
