// Stands in for the Buzz host: the interfaces through which a machine and its GUI see the song.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Buzz.MachineInterface;

namespace BuzzGUI.Interfaces
{
    public enum ParameterGroupType { Input, Global, Track }

    public interface IBuzz
    {
        ISong Song { get; }
        IntPtr MachineViewHWND { get; }
    }

    public interface ISong
    {
        IEnumerable<IMachine> Machines { get; }
        event Action<IMachine> MachineRemoved;
    }

    public interface IMachine : INotifyPropertyChanged
    {
        string Name { get; }
        IBuzzMachine ManagedMachine { get; }
        IEnumerable<IParameterGroup> ParameterGroups { get; }
    }

    public interface IParameterGroup
    {
        ParameterGroupType Type { get; }
        IEnumerable<IParameter> Parameters { get; }
    }

    public interface IParameter
    {
        string Name { get; }
        int MinValue { get; }
        int MaxValue { get; }
        IParameterGroup Group { get; }
        int GetValue(int track);
        void SetValue(int track, int value);
        string DescribeValue(int value);
        void SubscribeEvents(int track, Action<IParameter, int> valueChanged, Action<IParameter, int> other);
        void UnsubscribeEvents(int track, Action<IParameter, int> valueChanged, Action<IParameter, int> other);
    }

    public interface IMachineGUI
    {
        IMachine Machine { get; set; }
    }

    public interface IMachineGUIHost { }

    public interface IMachineGUIFactory
    {
        IMachineGUI CreateGUI(IMachineGUIHost host);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MachineGUIFactoryDeclAttribute : Attribute
    {
        public bool PreferWindowedGUI { get; set; }
        public bool IsGUIResizable { get; set; }
    }
}

namespace Buzz.MachineInterface
{
    using BuzzGUI.Interfaces;

    public interface IBuzzMachine { }

    public interface IBuzzMachineHost
    {
        IMachine Machine { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MachineDeclAttribute : Attribute
    {
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Author { get; set; }
        public int MaxTracks { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class ParameterDeclAttribute : Attribute { }
}
