using System.Linq;
using Newtonsoft.Json.Linq;
using StubServer;
using Xunit;

public class LoginTests
{
	public LoginTests() { Harness.Reset(); }

	[Fact]
	public void NewUserRegistersAndLoginLoadsThePlayerIntoTheCache()
	{
		Harness.Login();

		Player me = Harness.Me;
		Assert.NotNull(me);
		Assert.Equal(me.Token, PlayerId.Token);
		Assert.True(CentralCache.GameIsReady());
		Assert.Equal((string)me.Login["username"], CentralCache.info.username);
		Assert.Equal((int)me.Data["bankBalances"]["silver"], CentralCache.info.bankBalances[Currency.Silver]);
		Assert.Equal(me.Data["completeCharInfos"].Count(), CentralCache.info.completeCharInfos.Count);
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void LoginOfAnUnknownPlayerIdEndsInTheInvalidPlayerIdDesync()
	{
		PlayerId.CoreUserId = "nobody";

		Assert.False(Harness.Run(new LoginRequest()));
		Assert.Equal(DesyncErrorType.InvalidPlayerId, CentralCache.GetDesyncErrorType());
		Assert.False(CentralCache.HasLoaded());
	}

	[Fact]
	public void RegistrationAnsweredWithAForeignSignatureIsRejected()
	{
		string secret = Harness.Server.Secret;
		Harness.Server.Secret = "another key";
		try
		{
			RegisterRequest register = new RegisterRequest();
			Harness.Run(register);
			Assert.Null(register.Id);
			Assert.Equal(string.Empty, PlayerId.CoreUserId);
			Assert.Equal(DesyncErrorType.InvalidSignature, CentralCache.GetDesyncErrorType());
		}
		finally { Harness.Server.Secret = secret; }
	}
}
