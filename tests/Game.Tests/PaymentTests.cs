/*
 * A purchase through PaymentManager, with Google as the default payment, is answered on a later
 * frame with WrongPlatform, carries the sku, and leaves InPayment false. IsPlayerDataReady is set
 * for the call, then cleared together with PlayerLoop.Reset in finally.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.Payment;
using Assets.CustomAssets.Scripts.Model.Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PaymentTests
    {
        [Fact]
        public void PurchaseIsAnsweredNextFrameAsNotPaidAndFreesTheManager()
        {
            var manager = NoObjSingleton<PaymentManager>.Instance;
            manager.SetDefaultPayment(PaymentType.Google);
            PlayerModel.IsPlayerDataReady = true;
            PaymentCallbackInfo answer = null;
            try
            {
                manager.StartPayment(info => answer = info, "gold_1", "1", "0.99");
                // No answer arrives inside StartPayment; it comes only once frames run.
                Assert.Null(answer);

                Assert.True(PlayerLoop.RunUntil(() => answer != null, 5));
                Assert.Equal(PaymentResult.WrongPlatform, answer.Result);
                Assert.Equal("gold_1", answer.Item.Sku);
                Assert.False(manager.InPayment);
            }
            finally
            {
                PlayerModel.IsPlayerDataReady = false;
                PlayerLoop.Reset();
            }
        }
    }
}
