/*
 * Implements IDispatcherFacade by posting calls to a WinForms control's UI thread: BeginInvoke
 * queues the delegate with its single argument and returns without waiting for it to run.
 */
using System;
using System.Windows.Forms;
using milefen.Court.Client.Events;

namespace milefen.Court.Client
{
    public class ControlDispatcherFacade : IDispatcherFacade
    {
        private System.Windows.Forms.Control control;

        public ControlDispatcherFacade(System.Windows.Forms.Control control)
        {
            this.control = control;
        }

        public void BeginInvoke(Delegate method, object arg)
        {
            control.BeginInvoke(new MethodInvoker(() =>
            {
                method.DynamicInvoke(arg); ;
            }));
        }
    }
}
