using System.Linq;
using System.Numerics;
using UnityEngine;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
    public class CustomerRoundTests
    {
        [Fact]
        public void A_customer_goes_through_the_whole_round_and_pays_the_price_of_the_hairstyle()
        {
            var game = Scene();
            var money = BigInteger.Parse(game.Data.Money);
            var exp = BigInteger.Parse(game.Data.CurExp);
            Assert.True(RunUntil(() => BigInteger.Parse(game.Data.Money) > money, 120), string.Join("\n", Log.TakeLast(40)));
            var price = BigInteger.Parse(Basic.FixedConfig.HairPrices[0].LevelPrice[0].Earn);
            Assert.Equal(money + price, BigInteger.Parse(game.Data.Money));
            Assert.Equal(exp + price, BigInteger.Parse(game.Data.CurExp));
        }
    }
}
