using System.Collections;

namespace Omen
{
    public delegate void NotificationDelegate(Notification data);

    /// <summary>
    /// What an event carries to its listeners.
    /// </summary>
    public class Notification
    {
        public Hashtable data;
    }
}
