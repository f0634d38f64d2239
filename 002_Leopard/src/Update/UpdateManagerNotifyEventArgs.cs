/*
 * Event arguments that carry a single text message, set by the constructor.
 */
using System;

namespace Leopard.Update
{
    public class UpdateManagerNotifyEventArgs : System.EventArgs
    {
        public string Message;
        public UpdateManagerNotifyEventArgs(string message)
        {
            Message = message;
        }
    }
}
