// Stands in for the Buzz host: the song, its machines and their parameters, as the host keeps them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BuzzGUI.Interfaces;
using Buzz.MachineInterface;

namespace BuzzGUI.Common.StandIn
{
    public class BuzzApp : IBuzz
    {
        public Song Song { get; } = new Song();
        ISong IBuzz.Song { get { return Song; } }
        public IntPtr MachineViewHWND { get; set; }
    }

    public class Song : ISong
    {
        readonly List<IMachine> machines = new List<IMachine>();

        public IEnumerable<IMachine> Machines { get { return machines; } }
        public event Action<IMachine> MachineRemoved;

        public void AddMachine(IMachine m) { machines.Add(m); }

        public void RemoveMachine(IMachine m)
        {
            if (machines.Remove(m) && MachineRemoved != null) MachineRemoved(m);
        }
    }

    public class Machine : IMachine
    {
        string name_;
        readonly List<ParameterGroup> groups;

        public Machine(string name)
        {
            name_ = name;
            groups = new[] { ParameterGroupType.Input, ParameterGroupType.Global, ParameterGroupType.Track }.Select(t => new ParameterGroup(t)).ToList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return name_; }
            set
            {
                name_ = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }

        public IBuzzMachine ManagedMachine { get; set; }
        public IEnumerable<IParameterGroup> ParameterGroups { get { return groups; } }
        public ParameterGroup Group(ParameterGroupType type) { return groups.First(g => g.Type == type); }
    }

    public class ParameterGroup : IParameterGroup
    {
        readonly List<Parameter> parameters = new List<Parameter>();

        public ParameterGroup(ParameterGroupType type) { Type = type; }

        public ParameterGroupType Type { get; }
        public IEnumerable<IParameter> Parameters { get { return parameters; } }

        public Parameter Add(string name, int min, int max, int default_value)
        {
            Parameter p = new Parameter(this, name, min, max, default_value);
            parameters.Add(p);
            return p;
        }
    }

    public class Parameter : IParameter
    {
        readonly int default_value_;
        readonly Dictionary<int, int> values = new Dictionary<int, int>();
        readonly Dictionary<int, Action<IParameter, int>> subscribers = new Dictionary<int, Action<IParameter, int>>();

        public Parameter(IParameterGroup group, string name, int min, int max, int default_value)
        {
            Group = group;
            Name = name;
            MinValue = min;
            MaxValue = max;
            default_value_ = default_value;
        }

        public string Name { get; }
        public int MinValue { get; }
        public int MaxValue { get; }
        public IParameterGroup Group { get; }

        public int GetValue(int track)
        {
            int v;
            return values.TryGetValue(track, out v) ? v : default_value_;
        }

        public void SetValue(int track, int value)
        {
            values[track] = value;
            Action<IParameter, int> changed;
            if (subscribers.TryGetValue(track, out changed) && changed != null) changed(this, track);
        }

        /// <summary>
        /// This stub always describes a value as its plain number, whereas in Buzz the text comes
        /// from the machine that owns the parameter and can be any string.
        /// </summary>
        public string DescribeValue(int value) { return value.ToString(); }

        public void SubscribeEvents(int track, Action<IParameter, int> valueChanged, Action<IParameter, int> other)
        {
            Action<IParameter, int> changed;
            subscribers.TryGetValue(track, out changed);
            subscribers[track] = changed + valueChanged;
        }

        public void UnsubscribeEvents(int track, Action<IParameter, int> valueChanged, Action<IParameter, int> other)
        {
            Action<IParameter, int> changed;
            if (subscribers.TryGetValue(track, out changed)) subscribers[track] = changed - valueChanged;
        }
    }

    public class MachineHost : IBuzzMachineHost
    {
        public IMachine Machine { get; set; }
    }
}
