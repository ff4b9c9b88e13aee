namespace BelveRio.Core
{
    /// <summary>
    /// A value scaled by difficulty: Easy (0) gives the base times easyFactor, Normal (1) the base,
    /// Hard (2) the base times hardFactor.
    /// </summary>
    public class DifficultySetting
    {
        private float baseValue;
        private float easyFactor;
        private float hardFactor;

        public DifficultySetting(float baseValue, float easyFactor, float hardFactor)
        {
            this.baseValue = baseValue;
            this.easyFactor = easyFactor;
            this.hardFactor = hardFactor;
        }

        public float GetValue(int difficulty)
        {
            switch (difficulty)
            {
                case 0:
                    return baseValue * easyFactor;
                case 2:
                    return baseValue * hardFactor;
                default:
                    return baseValue;
            }
        }
    }
}
