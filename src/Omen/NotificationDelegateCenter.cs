/*
 * One shared DefaultCenter keeps a list of handlers for each event name. Listeners register and
 * unregister by name, and dispatchEvent calls that name's handlers in the order they were added,
 * passing each the same Notification, which may be null.
 */
using System.Collections.Generic;

namespace Omen
{
    /// <summary>
    /// Named events: dispatchEvent calls every handler registered for the name.
    /// </summary>
    public class NotificationDelegateCenter
    {
        public static readonly NotificationDelegateCenter DefaultCenter = new NotificationDelegateCenter();

        private Dictionary<string, List<NotificationDelegate>> _listeners = new Dictionary<string, List<NotificationDelegate>>();

        public void addEventListener(string name, NotificationDelegate handler)
        {
            if (!_listeners.TryGetValue(name, out List<NotificationDelegate> handlers))
            {
                handlers = new List<NotificationDelegate>();
                _listeners[name] = handlers;
            }
            // Duplicates are not checked: a handler added twice runs twice per dispatch, and one
            // remove drops only one of the two.
            handlers.Add(handler);
        }

        public void removeEventListener(string name, NotificationDelegate handler)
        {
            if (_listeners.TryGetValue(name, out List<NotificationDelegate> handlers))
            {
                handlers.Remove(handler);
            }
        }

        public void dispatchEvent(string name, Notification data)
        {
            if (!_listeners.TryGetValue(name, out List<NotificationDelegate> handlers))
            {
                // A name that no one has ever registered for does nothing.
                return;
            }
            // Walks a copy, so handlers may add or remove listeners; one removed meanwhile is skipped.
            foreach (NotificationDelegate handler in handlers.ToArray())
            {
                if (handlers.Contains(handler))
                {
                    handler(data);
                }
            }
        }
    }
}
