using System.Collections.Generic;
using BuzzGUI.Interfaces;
using BuzzGUI.Common;
using Newtonsoft.Json;

namespace Parambulator
{
    // Stores a snapshot of the machine as it was/is.

    public class MachineModel
    {
        public MachineModel(IMachine im)
        {
            machine = im;
        }

        public string name { get; set; } // save machine name separately so we can unserialise a target which refers to machine by name.

        [JsonIgnore]
        IMachine machine_;

        [JsonIgnore]
        public IMachine machine
        {
            get
            {
                return machine_;
            }

            set
            {
                // A null machine is ignored, so name keeps the last value set and a target can
                // still refer to the machine by name.
                if (value == null) return;
                machine_ = value;
                name = machine_.Name;
            }
        }

        /// <summary>
        /// Json.NET serialises this public field, not the ignored property, so a null list
        /// round-trips as null.
        /// </summary>
        public List<ParameterModel> targeted_parameter_models_;
        [JsonIgnore]
        public List<ParameterModel> targeted_parameter_models
        {
            get
            {
                // Never returns null; when unset it returns a new empty list, and adding to that
                // list does not store anything.
                return (targeted_parameter_models_ == null) ? new List<ParameterModel>() : targeted_parameter_models_;
            }

            set
            {
                targeted_parameter_models_ = value;
            }
        }

        public override string ToString()
        {
            return (machine == null) ? "" : machine.Name;
        }

    }
}
