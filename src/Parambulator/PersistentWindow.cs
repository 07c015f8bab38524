/*
 * A window owned by the Buzz machine view that hides instead of closing, so it can be shown again,
 * until destroy makes the next close real.
 */
using System.Windows;
using System.ComponentModel;

using BuzzGUI.Common;
using System.Windows.Interop;

namespace Parambulator
{
    public class PersistentWindow : Window
    {
        public bool keep_alive = true;

        public PersistentWindow() : base()
        {
            WindowInteropHelper helper = new WindowInteropHelper( this );
            helper.Owner = Global.Buzz.MachineViewHWND;
        }

        public PersistentWindow(FrameworkElement fe) : this()
        {
            this.Content = fe;
        }

        public void topmost( bool value )
        {
            this.Topmost = value;
        }

        protected override void OnClosing( CancelEventArgs e )
        {
            base.OnClosing( e );

            if( !keep_alive )
                return;

            // Cancelling the close keeps the window object usable; destroy clears keep_alive
            // first, so its Close is not cancelled.
            e.Cancel = true;
            this.Hide();
        }

        public void destroy()
        {
            keep_alive = false;
            this.Close();
        }
    }
}
