// Stand-in for the Windows Runtime API: Windows.UI.Xaml.Media.Animation. Nothing is drawn, so a
// storyboard only keeps its clock state.
using System.Collections.ObjectModel;

namespace Windows.UI.Xaml.Media.Animation
{
    public enum ClockState
    {
        Active,
        Stopped
    }

    public class Timeline : DependencyObject
    {
        internal DependencyObject Target { get; set; }
    }

    public sealed class TimelineCollection : Collection<Timeline>
    {
    }

    public sealed class Storyboard : Timeline
    {
        private ClockState state = ClockState.Stopped;

        public Storyboard()
        {
            Children = new TimelineCollection();
        }

        public TimelineCollection Children { get; private set; }

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        /// <summary>
        /// Begin only marks the clock Active; no child runs and the state stays Active until Stop,
        /// where Windows animates, then finishes or holds as Filling.
        /// </summary>
        public void Begin()
        {
            state = ClockState.Active;
        }

        public void Stop()
        {
            state = ClockState.Stopped;
        }

        public ClockState GetCurrentState()
        {
            return state;
        }
    }

    public sealed class PopInThemeAnimation : Timeline
    {
        public double FromHorizontalOffset { get; set; }
        public double FromVerticalOffset { get; set; }
    }

    public class Transition : DependencyObject
    {
    }

    public sealed class EntranceThemeTransition : Transition
    {
    }

    public sealed class TransitionCollection : Collection<Transition>
    {
    }
}
