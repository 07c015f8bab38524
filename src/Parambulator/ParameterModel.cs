/*
 * Records a targeted parameter and its track. The parameter name is kept as serialized data so it
 * can be matched again after loading, while the live IParameter is left out of the JSON.
 */
using System;
using BuzzGUI.Interfaces;
using Newtonsoft.Json;

namespace Parambulator
{
    // Stores a snapshot of the parameter as it was/is.

    public class ParameterModel
    {
        [JsonIgnore]
        public IParameter parameter;

        public string param_name { get; set; }
        public int track { get; set; }


        public ParameterModel(IParameter p)
        {
            parameter = p;
            if(p != null) param_name = p.Name;
        }

        public override string ToString()
        {
            // A global parameter shows "g", so "Cutoff" becomes "Cutoff [g]", while a track
            // parameter on track 2 shows "Cutoff [2]". The text is empty when no parameter is
            // bound.
            string track_text = ((parameter != null && parameter.Group.Type == ParameterGroupType.Global) ? "g" : track.ToString());
            return (parameter == null) ? "" : param_name + " " + "[" + track_text + "]";
        }
    }
}
