// Stand-in for FormsToolkit's MessagingService: messages are handed on to Xamarin.Forms' MessagingCenter.
using System;
using Xamarin.Forms;

namespace FormsToolkit
{
    public class MessagingService
    {
        public static MessagingService Current { get; } = new MessagingService();

        public void SendMessage<TArgs>(string message, TArgs args)
        {
            MessagingCenter.Send(this, message, args);
        }

        public void Subscribe<TArgs>(object subscriber, string message, Action<MessagingService, TArgs> callback)
        {
            MessagingCenter.Subscribe(subscriber, message, callback);
        }
    }
}
