/*
 * Declares a windowed, resizable machine GUI factory whose CreateGUI ignores the host and returns
 * a new ParambulatorMachineGUI each call.
 */
using System.Windows;
using System.Windows.Controls;

using BuzzGUI.Interfaces;
using BuzzGUI.Common;

using Newtonsoft.Json;

namespace Parambulator
{
    [MachineGUIFactoryDecl( PreferWindowedGUI = true, IsGUIResizable = true )]

    public class MachineGUIFactory : IMachineGUIFactory
    {
        public IMachineGUI CreateGUI( IMachineGUIHost host )
        {
            return new ParambulatorMachineGUI();
        }
    }
}
