/*
 * Wraps a delegate as a WPF ICommand whose CanExecute always returns true, so bound controls stay
 * enabled. Execute hands its parameter to the delegate, and RaiseCanExecuteChanged fires the event
 * with a null sender and null arguments.
 */
using System;
using System.Windows.Input;

namespace GarlaNix
{
    public class ActionCommand : ICommand
    {

        private readonly Action<Object> action;

        public ActionCommand(Action<Object> action)
        {

            this.action = action;

        }

        public bool CanExecute(Object parameter)
        {

            return true;

        }



        public void Execute(Object parameter)
        {

            // A null action turns Execute into a no-op instead of throwing.
            action?.Invoke(parameter);

        }



        public event EventHandler CanExecuteChanged;



        public void RaiseCanExecuteChanged()
        {

            if (CanExecuteChanged != null)

                CanExecuteChanged(null, null);

        }

    }



}
