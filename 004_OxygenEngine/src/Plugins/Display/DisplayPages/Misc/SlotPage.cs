/*
 * Spins a three-reel slot machine with a credit count on each knob 4 press. KnobPress draws the
 * reels, scores them, writes them to slot labels 1 to 3 and calls Refresh, which redraws the base
 * page and then shows the credits in the template's lblMessage label.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
    /// <summary>
    /// Hidden slot machine (from the version page): a press on knob 4 spins the three reels shown on slots 1 to 3.
    /// </summary>
    internal class SlotPage : AbstractDynamicFourSlottedMenuPage
    {
        private static readonly string[] Symbols = { "7", "BAR", "BELL", "LEMON", "CHERRY" };
        private readonly Random random = new Random();
        /// <summary>
        /// Starts at 10, and each spin costs 1, so a spin with no payout lowers it by one.
        /// </summary>
        private int credits = 10;

        public SlotPage()
        {
            this.PageName = "SLOT";
            this.TemplateName = "menu-shutdown";
            this.LabelSlot4 = "SPIN";
        }

        public override void KnobPress(int index)
        {
            if (index != 4)
                return;

            // An empty balance is refilled before the spin, so credits never go below zero.
            if (this.credits == 0)
                this.credits = 10;

            string[] reels = Enumerable.Range(0, 3).Select(i => Symbols[this.random.Next(Symbols.Length)]).ToArray();
            // One distinct symbol pays 50 for three "7" and 10 for any other triple; two distinct
            // symbols (a pair) pay 2; three distinct pay 0. For example, 7, 7, 7 adds 49 once the
            // cost is taken off.
            int win = reels.Distinct().Count() == 1 ? (reels[0] == "7" ? 50 : 10) : reels.Distinct().Count() == 2 ? 2 : 0;
            this.credits += win - 1;

            this.LabelSlot1 = reels[0];
            this.LabelSlot2 = reels[1];
            this.LabelSlot3 = reels[2];
            this.Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();

            if (this.DisplayObserver == null)
                return;

            JArray update = new JArray();
            update.Add(DisplayHelper.GetPropertyUpdate("lblMessage", "visible", true));
            update.Add(DisplayHelper.GetPropertyUpdate("lblMessage", "textPrimary", "CREDITS " + this.credits));
            this.DisplayObserver.PageUpdateRequest(update);
        }
    }
}
