// Stand-in for Mopups.Animations.ScaleAnimation and Mopups.Enums.MoveAnimationOptions (Mopups
// library): the settings of a popup's move-and-scale animation.
using Mopups.Enums;

namespace Mopups.Animations
{
    public class ScaleAnimation
    {
        /// <summary>Milliseconds.</summary>
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
    }
}

namespace Mopups.Enums
{
    /// <summary>The side a popup moves in from or out to.</summary>
    public enum MoveAnimationOptions
    {
        Bottom
    }
}
