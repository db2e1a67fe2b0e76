using BrineRa.Commands;
using Xunit;

namespace BrineRa.Tests
{
    public class PitBoxCommandTests
    {
        [Fact]
        public void StrategyWithTyresFuelAndMessageSurvivesSaveAndLoad()
        {
            var saved = new PitBoxCommand { ClearAll = true, FuelAutomatic = true, TyresClear = true, TyresByUser = true, TyresAll = true, WS = true, PittingInMessage = true, ConfirmationMessage = "Strategy set" };

            var loaded = PitBoxCommand.FromString(saved.ToString());

            // The text form must parse back to the same text, so every flag set survives a save
            // and a load.
            Assert.Equal(saved.ToString(), loaded.ToString());
            Assert.True(loaded.TyresClear && loaded.TyresByUser && loaded.TyresAll && loaded.FuelAutomatic && loaded.WS && loaded.PittingInMessage);
            // Flags left off must stay off after loading.
            Assert.False(loaded.FuelFull || loaded.TyresLeft);
            Assert.Equal("Strategy set", loaded.ConfirmationMessage);
        }
    }
}
