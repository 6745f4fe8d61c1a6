/*
 * Extension methods that raise an event through its delegate and do nothing when the delegate is
 * null, so callers need no subscriber check. The sender-only form passes EventArgs.Empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Helpers.Extensions
{  
    public static class EventHandlerHelper
    {
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public static void Raise(this EventHandler eventHandler, object sender)
        {
            Raise(eventHandler, sender, EventArgs.Empty);
        }

        /// <summary>
        /// The delegate arrives as a parameter, so the null check and the call use the same
        /// instance even if the event field changes in between.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public static void Raise(this EventHandler eventHandler, object sender, EventArgs eventArgs)
        {
            if (eventHandler == null) return;
            eventHandler(sender, eventArgs);
        }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public static void Raise<TEventArgs>(this EventHandler<TEventArgs> eventHandler, object sender, TEventArgs eventArgs) where TEventArgs : EventArgs
        {
            if (eventHandler == null) return;
            eventHandler(sender, eventArgs);
        }
	}
}
