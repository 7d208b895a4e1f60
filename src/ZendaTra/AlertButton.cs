/*
 * Pairs an alert button's title with the action run when it is pressed.
 */
using System;

namespace ZendaTra
{
    public class AlertButton
    {
        public string Title { get; private set; }
        public Action Handler { get; private set; }

        public AlertButton(string title, Action handler)
        {
            Title = title;
            Handler = handler;
        }
    }
}
