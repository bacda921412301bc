// Stand-in for System.Waf.Core (not served here): WeakEvent.PropertyChanged.Add.
using System.ComponentModel;

namespace System.Waf.Foundation
{

    /// <summary>
    /// Event subscriptions that do not keep the subscriber alive.
    /// </summary>
    public static class WeakEvent
    {

        /// <summary>
        /// Subscriptions to <see cref="INotifyPropertyChanged.PropertyChanged"/>.
        /// </summary>
        public static class PropertyChanged
        {

            /// <summary>
            /// Delivers the PropertyChanged events of <paramref name="source"/> to <paramref name="handler"/> while its target lives.
            /// </summary>
            public static void Add(INotifyPropertyChanged source, PropertyChangedEventHandler handler)
            {
                var target = new WeakReference(handler.Target);
                var method = handler.Method;
                PropertyChangedEventHandler? proxy = null;
                proxy = (sender, e) =>
                {
                    if (target.Target is { } subscriber)
                    {
                        method.Invoke(subscriber, [sender, e]);
                    }
                    else
                    {
                        source.PropertyChanged -= proxy;
                    }
                };
                source.PropertyChanged += proxy;
            }

        }

    }

}
