using System.Collections.Generic;
using System.Linq;
using BuzzGUI.Common;
using BuzzGUI.Common.StandIn;
using BuzzGUI.Interfaces;
using Parambulator;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Parambulator.Tests
{
    public class ParambulatorMachineTests
    {
        readonly BuzzApp buzz = new BuzzApp();
        readonly Machine synth = new Machine("Synth");
        readonly Machine delay = new Machine("Delay");
        readonly Parameter cutoff, volume, feedback;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test and gives that
        /// test its own song, machines and parameters.
        /// </summary>
        public ParambulatorMachineTests()
        {
            Global.Buzz = buzz;
            cutoff = synth.Group(ParameterGroupType.Global).Add("Cutoff", 0, 127, 64);
            volume = synth.Group(ParameterGroupType.Track).Add("Volume", 0, 128, 80);
            feedback = delay.Group(ParameterGroupType.Global).Add("Feedback", 0, 100, 30);
            buzz.Song.AddMachine(synth);
            buzz.Song.AddMachine(delay);
        }

        // What the host does when it adds a Parambulator to the song.
        (ParambulatorMachine, Machine) add_parambulator()
        {
            Machine own = new Machine("Parambulator");
            ParambulatorMachine pm = new ParambulatorMachine(new MachineHost { Machine = own });
            // This links the song's machine back to the logical one, the reverse of the
            // MachineHost link made just above, before the machine joins the song.
            own.ManagedMachine = pm;
            buzz.Song.AddMachine(own);
            return (pm, own);
        }

        // What the host does when it loads a song holding a Parambulator with this state.
        (ParambulatorMachine, Machine) load_parambulator(string serialized_targets)
        {
            var (pm, own) = add_parambulator();
            pm.MachineState = new State { serialized_targets = serialized_targets };
            pm.ImportFinished(new Dictionary<string, string>());
            return (pm, own);
        }

        /// <summary>
        /// The track is stored even for a global parameter; the label test passes Cutoff with track
        /// 5 and expects it to be ignored.
        /// </summary>
        static ParameterModel target(IParameter p, int track) { return new ParameterModel(p) { track = track }; }

        (ParambulatorMachine, Machine) saved_and_loaded()
        {
            // Targets are set on a first instance, and its MachineState is read back as the saved
            // text. For example, Synth with Cutoff on track 0 and Volume on track 3, plus Delay
            // with no parameters, is fed into a second, loaded instance.
            var (first, _) = add_parambulator();
            first.targets = new List<MachineModel>
            {
                new MachineModel(synth) { targeted_parameter_models = new List<ParameterModel> { target(cutoff, 0), target(volume, 3) } },
                new MachineModel(delay),
            };
            return load_parambulator(first.MachineState.serialized_targets);
        }

        [Fact]
        public void Saved_targets_are_bound_again_by_name_on_load()
        {
            var (pm, _) = saved_and_loaded();

            // The loaded instance must hold the very same machine and Parameter objects from the
            // song, which shows that the saved names were matched against it; Volume keeps track
            // 3.
            Assert.Equal(new IMachine[] { synth, delay }, pm.targets.Select(t => t.machine));
            List<ParameterModel> parameters = pm.targets[0].targeted_parameter_models;
            Assert.Equal(new IParameter[] { cutoff, volume }, parameters.Select(p => p.parameter));
            Assert.Equal(3, parameters[1].track);
        }

        [Fact]
        public void Empty_or_unreadable_state_leaves_targets_as_they_were()
        {
            var (pm, _) = saved_and_loaded();
            List<MachineModel> before = pm.targets;

            // Assert.Same checks that the list object is not replaced when the state text is empty
            // or fails to parse.
            pm.MachineState = new State { serialized_targets = "" };
            Assert.Same(before, pm.targets);
            pm.MachineState = new State { serialized_targets = "{ not json" };
            Assert.Same(before, pm.targets);
        }

        [Fact]
        public void Target_missing_from_the_song_stays_unbound_and_keeps_its_name()
        {
            buzz.Song.RemoveMachine(delay);
            // Delay is already out of the song, so its entry finds no machine. It must still be
            // kept with a null machine and still be written out under its name.
            var (pm, _) = load_parambulator(Statics._serialize(new List<MachineModel> { new MachineModel(synth), new MachineModel(delay) { targeted_parameter_models = new List<ParameterModel> { target(feedback, 0) } } }));

            Assert.Same(synth, pm.targets[0].machine);
            Assert.Null(pm.targets[1].machine);
            Assert.Contains("Delay", pm.MachineState.serialized_targets);
        }

        [Fact]
        public void Renamed_target_is_saved_under_its_new_name_and_bound_again()
        {
            var (pm, _) = saved_and_loaded();

            // The saved text is read from pm after the rename, so it must carry the name Lead for
            // the reload to find the synth again; the Volume entry at index 1 must bind to the
            // same parameter.
            synth.Name = "Lead";
            var (reloaded, _) = load_parambulator(pm.MachineState.serialized_targets);

            Assert.Same(synth, reloaded.targets[0].machine);
            Assert.Same(volume, reloaded.targets[0].targeted_parameter_models[1].parameter);
        }

        [Fact]
        public void Removed_target_leaves_targets_and_state_until_own_machine_is_removed()
        {
            var (pm, own) = saved_and_loaded();

            // Removing Delay must drop it from targets and from the saved state straight away.
            buzz.Song.RemoveMachine(delay);
            Assert.Equal(new IMachine[] { synth }, pm.targets.Select(t => t.machine));
            Assert.DoesNotContain("Delay", pm.MachineState.serialized_targets);

            // After the Parambulator's own machine leaves the song, removing Synth must leave its
            // targets unchanged.
            buzz.Song.RemoveMachine(own);
            buzz.Song.RemoveMachine(synth);
            Assert.Equal(new IMachine[] { synth }, pm.targets.Select(t => t.machine));
        }

        [Fact]
        public void Parameter_label_shows_g_for_global_and_the_track_otherwise()
        {
            // A global parameter is labelled [g] whatever its track, while a track parameter shows
            // its track number, here 3.
            Assert.Equal("Cutoff [g]", target(cutoff, 5).ToString());
            Assert.Equal("Volume [3]", target(volume, 3).ToString());
        }
    }
}
