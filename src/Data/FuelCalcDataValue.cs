namespace BrineRa.Data
{
    /// <summary>A value of iRacingPublicData that a message can speak, as the $Property$ tag.</summary>
    public class FuelCalcDataValue
    {
        private readonly string _description;

        public FuelCalcDataValue(string propertyName, string description)
        {
            PropertyName = "$" + propertyName + "$";
            _description = description;
        }

        public string PropertyName { get; }

        public override string ToString()
        {
            return _description;
        }
    }
}
