/*
 * Checks the login screen a client reaches with no Stand running, and that accepting the terms
 * view ticks the consent toggle.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void LoginViewShowsWeChatButtonWhenNoServerAnswers()
    {
        var c = new Client();
        c.WaitFor("login-check");
        // Waits up to 40 for the Slider to vanish. Without a server, the screen still settles on
        // the login button and never shows the guest button.
        string screen = c.WaitGone("Slider", 40);
        Assert.Contains("version \"V1.2.0\"", screen);
        Assert.Contains("login-btn [button]", screen);
        Assert.DoesNotContain("guest-btn", screen);
        Assert.DoesNotContain("Slider", screen);
    }

    [Fact]
    public void TermsViewSetsTheToggle()
    {
        var c = new Client();
        c.WaitFor("login-check");
        // With the consent toggle off, login-btn opens the license view instead. Accepting it
        // turns the toggle on and closes the view, and clicking the toggle again turns it off.
        c.Click("LoginView(Clone)/buttons/login-btn");
        c.WaitFor("loginyesChk");
        c.Click("LoginView(Clone)/LiscenseView/loginyesChk");
        c.Wait(0.1);
        string screen = c.Show("LoginView(Clone)");
        Assert.Contains("login-check [on]", screen);
        Assert.DoesNotContain("LiscenseView", screen);
        c.Click("LoginView(Clone)/buttons/login-check");
        Assert.Contains("login-check [off]", c.Show("LoginView(Clone)"));
    }
}
