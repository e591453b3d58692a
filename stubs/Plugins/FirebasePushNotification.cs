// Stand-in for Plugin.FirebasePushNotification (CrossFirebasePushNotification): topic subscriptions are kept
// in memory (no network, no messages arrive). FirebasePushNotificationManager.ProcessIntent takes Android
// types and is left to the Android stand-in.
using System.Collections.Generic;
using System.Linq;

namespace Plugin.FirebasePushNotification
{
    public interface IFirebasePushNotification
    {
        string[] SubscribedTopics { get; }

        void Subscribe(string topic);

        void Unsubscribe(string topic);
    }

    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new TopicList();

        private class TopicList : IFirebasePushNotification
        {
            private readonly HashSet<string> _topics = new HashSet<string>();

            public string[] SubscribedTopics
            {
                get
                {
                    lock (_topics)
                    {
                        return _topics.ToArray();
                    }
                }
            }

            public void Subscribe(string topic)
            {
                lock (_topics)
                {
                    _topics.Add(topic);
                }
            }

            public void Unsubscribe(string topic)
            {
                lock (_topics)
                {
                    _topics.Remove(topic);
                }
            }
        }
    }
}
