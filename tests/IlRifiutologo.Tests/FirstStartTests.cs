using Xunit;

namespace IlRifiutologo.Tests
{
    public class FirstStartTests
    {
        [Fact]
        public void FirstStartShowsTheTutorialThenTheUserTypeChoice()
        {
            using var harness = new AppHarness();
            harness.Start();

            var tutorial = Assert.IsType<TutorialPage>(harness.Screen.TopPage);
            Assert.IsType<StartTutorialViewModel>(tutorial.BindingContext);

            harness.Screen.Execute("tap SALTA");

            Assert.IsType<SelezioneTipoUtenzaPage>(harness.Screen.TopPage);
        }
    }
}
