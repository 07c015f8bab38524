/*
 * Declares a Buzz machine with up to 32 tracks, each holding one integer parameter from 0 to 127
 * that defaults to 80.
 */
using Buzz.MachineInterface;

namespace Parambulator
{
    [MachineDecl(Name = "Snowglobe Parambulator", ShortName = "Parambulator", Author = "Sam Fielding", MaxTracks = 32)]
    public class ParambulatorMachine : IBuzzMachine
    {
        public ParambulatorMachine(IBuzzMachineHost host)
        {
        }

        [ParameterDecl(DefValue = 80, MinValue = 0, MaxValue = 127)]
        public void ParamVal(int val, int trk)
        {
        }
    }
}
