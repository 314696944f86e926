using Xunit;

public class InAppTests
{
	public InAppTests() { Harness.Reset(); Harness.Login(); }

	[Fact]
	public void PurchaseOnTheBillingStandInEndsUnpaidWithoutCredit()
	{
		bool? paid = null;
		InAppManager.Instance.EventTransactionFinished = ok => paid = ok;
		int gold = CacheTeamInfo.GetBankBalance(Currency.Gold);

		InAppManager.Instance.Buy(0);
		Assert.True(Harness.Until(() => paid != null));
		Assert.False(paid.Value);
		// Runs 60 more frames so that any late credit would show before the balances are compared.
		Harness.Until(() => false, 60);
		Assert.Equal(gold, CacheTeamInfo.GetBankBalance(Currency.Gold));
		Assert.Equal(gold, (int)Harness.Me.Data["bankBalances"]["gold"]);
		Assert.False(CentralCache.IsDesynchronized());
	}
}
