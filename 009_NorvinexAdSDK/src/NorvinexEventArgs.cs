/*
 * Event data holding a single message string, set once by the constructor and returned by
 * ToString.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
 
namespace Norvinex.AdSDK
{
    class NorvinexEventArgs : EventArgs
    {
        public string message { get; private set; }
 
 
        public NorvinexEventArgs(string message)
        {
            this.message = message;
        }
 
        public override string ToString()
        {
            return this.message;
        }
    }
}
