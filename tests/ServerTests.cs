using System;
using Xunit;
using Server = PelleTro;
using Client = ZALLETRA_Client;

public class ServerTests
{
    public ServerTests() { Env.Start(); }

    [Fact]
    public void LoginAnswersUserAndRefusesWrongPassword()
    {
        Assert.StartsWith("CONN|OK|测试办公室|1.0.0.0|False|", Env.Ask("CONN|1.0.0.0|"));
        Assert.Equal("LG|OK|u1|张三|1|Ku1|", Env.Ask("LG|u1|p1|1.0.0.0|Old|"));
        Assert.Equal("ON", Server.staticApp.Conn.Rk("select linestate from userlib where uid='u1'", "linestate"));
        Assert.StartsWith("LG|NO|", Env.Ask("LG|u1|wrong|1.0.0.0|Old|"));
        Env.Ask("LogOut|u1|");
        Assert.Equal("OFF", Server.staticApp.Conn.Rk("select linestate from userlib where uid='u1'", "linestate"));
    }
}
