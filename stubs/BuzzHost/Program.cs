// Stands in for the Buzz host: a song with two plain machines and the project's two machines,
// whose GUIs it creates through their factories, and a main window for the machine view.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using BuzzGUI.Common;
using BuzzGUI.Common.StandIn;
using BuzzGUI.Interfaces;
using Parambulator;
using SandBox;

namespace BuzzHost
{
    class GUIHost : IMachineGUIHost { }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            string state_path = Path.Combine(AppContext.BaseDirectory, "parambulator_state.json");
            Application app = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };

            BuzzApp buzz = new BuzzApp();
            Global.Buzz = buzz;
            Machine synth = new Machine("Synth");
            synth.Group(ParameterGroupType.Global).Add("Cutoff", 0, 127, 64);
            synth.Group(ParameterGroupType.Track).Add("Volume", 0, 128, 80);
            Machine delay = new Machine("Delay");
            delay.Group(ParameterGroupType.Global).Add("Feedback", 0, 100, 30);
            buzz.Song.AddMachine(synth);
            buzz.Song.AddMachine(delay);

            Machine parambulator = new Machine("Parambulator");
            ParambulatorMachine logical_machine = new ParambulatorMachine(new MachineHost { Machine = parambulator });
            parambulator.ManagedMachine = logical_machine;
            Machine sandbox = new Machine("SandBox") { ManagedMachine = new SandBoxMachine() };
            buzz.Song.AddMachine(parambulator);
            buzz.Song.AddMachine(sandbox);

            // The state is read from a file beside the executable and written back when the main
            // window closes, whereas Buzz itself keeps a machine's state in the saved song.
            if (File.Exists(state_path)) logical_machine.MachineState = Statics._unserialize<State>(File.ReadAllText(state_path));
            logical_machine.ImportFinished(new Dictionary<string, string>());

            Window main = new Window { Title = "Machines", Width = 250, Height = 200, Content = new ListBox { ItemsSource = buzz.Song.Machines, DisplayMemberPath = "Name" } };
            main.Closing += (o, e) => File.WriteAllText(state_path, Statics._serialize(logical_machine.MachineState));
            main.Show();
            buzz.MachineViewHWND = new WindowInteropHelper(main).Handle;

            var guis = new (Machine, IMachineGUIFactory)[] { (parambulator, new Parambulator.MachineGUIFactory()), (sandbox, new SandBox.MachineGUIFactory()) };
            foreach (var (machine, factory) in guis)
            {
                IMachineGUI gui = factory.CreateGUI(new GUIHost());
                gui.Machine = machine;
                new Window { Title = machine.Name, Width = 300, Height = 200, Content = gui, Owner = main }.Show();
            }

            app.Run(main);
        }
    }
}
