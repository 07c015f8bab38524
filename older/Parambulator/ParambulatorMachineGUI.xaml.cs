/*
 * A WPF control that acts as a Buzz machine's window; the host assigns Machine, and update_gui
 * lets only every second call go on.
 */
using System.Windows;
using System.Windows.Controls;
using BuzzGUI.Interfaces;

namespace Parambulator
{
	public partial class ParambulatorMachineGUI : UserControl, IMachineGUI
	{
		ParambulatorMachine logical_machine;

	    private IMachine machine;

        public IMachine Machine
        {
            get { return machine; }
            set 
            {
                // Replacing a machine that was already set drops the cached logical machine.
                if (machine != null)
                    logical_machine = null;

                machine = value;
            }
        }

        public ParambulatorMachineGUI()
        {
            InitializeComponent();
        }
        
        int update_period_counter = 0;
	    private void update_gui()
        {
            update_period_counter++;
            // For example, call 1 returns here, while call 2 passes and resets the count to 0.
            if (update_period_counter % 2 != 0)
                return;
            update_period_counter = 0;
        }
    }
}
