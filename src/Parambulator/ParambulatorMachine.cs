/*
 * A Buzz machine that holds the list of target MachineModels and persists it through MachineState.
 * Assigning targets serializes the list into the state's serialized_targets JSON, and assigning
 * MachineState deserializes it back through the same setter. After a song import, ImportFinished
 * binds each model to a live machine by name and each ParameterModel to a parameter by name, then
 * subscribes to renames and removals. A rename updates the stored name and reassigns targets so
 * the JSON is rewritten. Removing a target machine drops its model, and removing this machine
 * unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BuzzGUI.Common;
using BuzzGUI.Interfaces;
using Buzz.MachineInterface;
using System.Windows;

using Newtonsoft.Json;

namespace Parambulator
{
    [MachineDecl(Name = "Gartafen Parambulator", ShortName = "Parambe", Author = "gartafen")]
    public class ParambulatorMachine : IBuzzMachine
    {
        IBuzzMachineHost _host;
        List<MachineModel> targets_ = new List<MachineModel>();
        State state_ = new State();

        public ParambulatorMachine(IBuzzMachineHost host)
        {
            _host = host;
        }

        [ParameterDecl]
        public bool Dummy
        {
            get; 
            set;
        }

        #region MachineModel serializer

        /// <summary>
        /// Only assignment re-serializes, so in-place edits to the list are not persisted. This is
        /// why the handlers below assign new lists.
        /// </summary>
        public List<MachineModel> targets
        {
            get
            {
                return targets_;
            }

            set
            {
                targets_ = value;
                update_state();
            }
        }

        #endregion

        #region MachineModel deserialiser

        public State MachineState
        {
            get
            {
                return (state_ == null) ? new State() : state_;
            }

            set
            {
                state_ = value;
                // A null or empty stored string leaves the current targets untouched.
                if (value.serialized_targets == null || value.serialized_targets == "") return;
                try
                {
                    // This goes through the targets setter, so the state is re-serialized right
                    // away. A parse failure is swallowed and the previous targets stay.
                    targets = Statics._unserialize<List<MachineModel>>(value.serialized_targets);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region Buzz import / export stuff


        public void ImportFinished(IDictionary<string, string> machineNameMap)
        {
            Global.Buzz.Song.MachineRemoved += Song_MachineRemoved;
            // hook up the models again properly
            foreach (MachineModel mm in targets)
            {
                // Machines are matched by name, and the first match wins. If nothing matches, the
                // model's setter ignores the null and its machine stays as before.
                mm.machine = Global.Buzz.Song.Machines.Where(mac => mac.Name == mm.name).FirstOrDefault();
                if (mm.machine != null) mm.machine.PropertyChanged += Machine_PropertyChanged;
                if (mm.machine == null || mm.targeted_parameter_models == null || mm.targeted_parameter_models.Count() == 0) continue;

                // for convenience below, just get a straight list of parameters in this machine of the right group types.
                List<IParameter> param_list = new List<IParameter>();
                foreach (IParameterGroup parameter_group in mm.machine.ParameterGroups)
                {
                    // Input groups are skipped, so only global and track parameters can be
                    // matched.
                    if (parameter_group.Type == ParameterGroupType.Input) continue; // no targets in any parameter groups other than global and track    
                    foreach (IParameter pr in parameter_group.Parameters) param_list.Add(pr);
                }

                foreach (ParameterModel pm in mm.targeted_parameter_models)
                {
                    // Matched by name. When no parameter has that name, the model's parameter
                    // becomes null.
                    pm.parameter = param_list.Where(p => p.Name == pm.param_name).FirstOrDefault();
                }
            }
        }

        void Machine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals("Name")) return;
            IMachine m = (sender as IMachine);
            MachineModel mod = targets.Where(t => t.machine == m).FirstOrDefault();
            if (mod == null) return;
            mod.name = m.Name;
            targets = targets.ToList(); // this forces re-serialisation. We need this so the machine names can be loaded. And we need the names to be loaded so the ImportFinished can re-establish target bindings on load.
        }

        void Song_MachineRemoved(IMachine im)
        {
            // Removing this machine itself only unsubscribes from the song.
            if (im == _host.Machine)
            {
                Global.Buzz.Song.MachineRemoved -= Song_MachineRemoved;
                return;
            }

            im.PropertyChanged -= Machine_PropertyChanged;
            if (!targets.Select(t => t.machine).Contains(im)) return;
            // A filtered copy is assigned so the setter re-serializes without the removed machine.
            targets = targets.Where(m => m.machine != im).ToList();
        }
        #endregion

        public void update_state()
        {
            MachineState.serialized_targets = Statics._serialize(targets_);
        }
    }
}
