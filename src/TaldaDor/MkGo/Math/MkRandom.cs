namespace TaldaDor.MkGo.Math
{
    // Uniform random numbers from a generator of its own.
    public class MkRandom
    {
        private MkRandom() {}

        public static MkRandom Create()
        {
            return new MkRandom();
        }

        // A number in [min, max), or [min, max] when include_max.
        public float Range(float min, float max, bool include_max)
        {
            // Next gives 0 to MaxValue-1, so dividing by MaxValue-1 lets t reach exactly 1.
            double t = random_.Next(int.MaxValue) / (include_max ? int.MaxValue - 1.0 : int.MaxValue);
            return (float)(min + (max - min) * t);
        }

        private readonly System.Random random_ = new System.Random();
    }
}
