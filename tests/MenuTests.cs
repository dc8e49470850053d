/*
 * Checks the menu commands. Play fades the menu while the game panel shows and the hook drops,
 * controls toggles its panel, and exit quits. Unknown or malformed commands return false and leave
 * Status unchanged.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
   [Fact]
   public void PlayFadesTheMenuStartsThePlayThemeAndDropsTheHook()
   {
      Do("play", "wait 1");
      // At one second the fade is midway and the theme has not started. By 1.6 seconds the menu is
      // hidden and the theme has played once.
      Assert.InRange(S.MenuGroup.alpha, 0.01f, 0.99f);
      Assert.Equal(1, S.GamePanel.alpha, 3);
      Assert.Equal(0, Heard("Music plays play theme"));
      Assert.True(S.Hook.position.y < 3);
      Wait(0.6f);
      Assert.Equal(0, S.MenuGroup.alpha);
      Assert.False(S.Menu.gameObject.activeSelf);
      Assert.Equal(1, Heard("Music plays play theme"));
   }

   [Fact]
   public void ControlsShowsAndHidesThePanelAndUnknownCommandsChangeNothing()
   {
      Do("controls");
      Assert.True(S.Controls.activeSelf);
      Do("controls");
      Assert.False(S.Controls.activeSelf);
      var before = S.Status();
      foreach (var command in new[] { "fly", "move 1", "wait soon", "controls now" }) Assert.False(S.Command(command));
      Assert.Equal(before, S.Status());
   }

   [Fact]
   public void ExitQuits()
   {
      Do("exit");
      Assert.True(Application.quitting);
   }
}
