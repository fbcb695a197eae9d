namespace zivpByACZQAJvNCtl7a
{
    /// <summary>
    /// 003's name for RandomHelpers.RandomGenerator.
    /// </summary>
    internal class tcftHtAB8iaJCqPPrTJ : RandomHelpers.RandomGenerator
    {
        public tcftHtAB8iaJCqPPrTJ((int min, int max)[] ranges) : base(ranges)
        {
        }

        public int GToAFfa9WZ() => Next();
    }
}
