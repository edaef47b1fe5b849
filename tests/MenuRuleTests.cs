/*
 * Calls GameManager and EndPanelsManager methods directly on a started scene and checks the prefs,
 * panels and text. The daily-gift checks depend on the hour they run at.
 */
using System;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The rules behind the game-over screen, its panels, the carousel and the sound setting.</summary>
public class MenuRuleTests
{
    [Fact]
    public void GameEndKeepsAnOldBestOrSavesANewOneAndSavesDonutsEitherWay()
    {
        Session session = Play.Start();
        session.Run("play");
        Play.Prefs.setRecord(10);
        PlayerMovement player = Play.Player;
        GameManager game = Play.Find<GameManager>();
        player.currentRecord = 5;
        player.donutsPicked = 7;
        game.gameEnd();
        Assert.Equal("Best 10", game.recordText.text);
        Assert.True(game.bestText.activeSelf && !game.newBestText.activeSelf);
        Assert.Equal(10, Play.Prefs.getRecord());
        Assert.Equal(7, Play.Prefs.getDonut());

        // A run of 12 beats 10 and is saved. Donuts then read 9, not 7 + 9, so the second call
        // doesn't add to what the first saved.
        player.currentRecord = 12;
        player.donutsPicked = 9;
        game.gameEnd();
        Assert.True(!game.bestText.activeSelf && game.newBestText.activeSelf);
        Assert.Equal(12, Play.Prefs.getRecord());
        Assert.Equal(9, Play.Prefs.getDonut());
    }

    [Fact]
    public void TheDailyGiftComesEveryThreeHours()
    {
        Play.Start();
        var panels = Play.Find<EndPanelsManager>();
        // Hides both panels, saves the last gift time (an empty string for none), reruns
        // manageDailyGiftPanel and reports whether the gift panel opened.
        bool Offered(DateTime? last)
        {
            panels.donutsPresentsPanel.SetActive(false);
            panels.donutsGiftSoonPanel.SetActive(false);
            Play.Prefs.setLasttimeGift(last?.ToString() ?? string.Empty);
            panels.manageDailyGiftPanel();
            return panels.donutsPresentsPanel.activeSelf;
        }
        DateTime now = DateTime.Now;
        Assert.True(Offered(null));
        Assert.False(Offered(now));
        if (now.Hour >= 4) Assert.True(Offered(now.AddHours(-3).AddMinutes(-5)));
        // From 23:00 yesterday, three hours have passed at 02:00, so the gift is due exactly when
        // now.Hour >= 2.
        Assert.Equal(now.Hour >= 2, Offered(DateTime.Today.AddHours(-1)));
        Assert.True(Offered(now.AddYears(-1)));

        // Repeats Offered(now) up to 50 times until the gift-soon panel shows; its text must then
        // read 2H or 3H plus minutes.
        for (int i = 0; i < 50 && !panels.donutsGiftSoonPanel.activeSelf; i++) Offered(now);
        Assert.Matches(new Regex(@"^NEXT GIFT IN [23]H \d{1,2}M$"), panels.donutsGiftSoonPanel.GetComponentInChildren<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void TheVideoPrizeIsPaidOnceAndTheLikeAndRandomGiftPay()
    {
        Session session = Play.Start();
        var panels = Play.Find<EndPanelsManager>();
        panels.showDonutPrizeForVideo();
        int paid = Play.Prefs.getDonut();
        panels.showDonutPrizeForVideo();
        Assert.Equal(paid, Play.Prefs.getDonut());

        // The like panel is offered once: liking pays 100, after which it isn't offered again.
        Assert.True(panels.manageLikeForDonutsPanel());
        string[] lines = session.Run("like");
        Assert.Contains("open market://details?id=briberex.ragejump", lines);
        Assert.Equal(paid + 100, Play.Prefs.getDonut());
        Assert.False(panels.manageLikeForDonutsPanel());

        session.Run("closeprize");
        panels.randomGift.SetActive(true);
        session.Run("randomgift");
        Assert.InRange(Play.Prefs.getDonut() - paid - 100, 10, 29);
    }

    [Fact]
    public void NoVideoIsOfferedOrShownWithoutALoadedAd()
    {
        // Offline, the video panel isn't offered, and calling showVideoForDonuts anyway pays
        // nothing and logs no ad line.
        Session session = Play.Start(online: false);
        var panels = Play.Find<EndPanelsManager>();
        Assert.False(panels.manageVideoForDonutsPanel());
        panels.showVideoForDonuts();
        Assert.Equal(0, Play.Prefs.getDonut());
        Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("ad:"));
    }

    [Fact]
    public void PlayInTheCarouselAfterDeathRestartsWithTheSavedCharacter()
    {
        Session session = Play.Start();
        session.DieByFalling();
        // After a death, play in the carousel starts a run instead of returning to the menu, and
        // browsing without buying keeps character 1.
        session.Run("characters", "next", "prev", "play");
        Assert.Equal("NoUI", Play.Menu);
        Assert.Equal(1, Play.Prefs.getLastSelectedCharacter());
    }

    [Fact]
    public void SoundOffAtLaunchPlaysNothingUntilTurnedOn()
    {
        // The first start only creates the prefs file, so that sound can be saved as off before
        // the relaunch.
        string prefs = Play.NewPrefsFile();
        Play.Start(prefs: prefs);
        Play.Prefs.setSoundOn(false);
        Session session = Play.Start(prefs: prefs);
        AudioManager audio = Play.Find<AudioManager>();
        Assert.False(audio.soundtrackSource.isPlaying);
        session.Run("settings");
        Assert.Equal("volume off", MainScene.Buttons["sound"].button.GetComponent<UnityEngine.UI.Image>().sprite.name);
        string[] lines = session.Run("sound");
        Assert.Contains(lines, l => l.StartsWith("sound: track"));
        Assert.True(audio.soundtrackSource.isPlaying);
    }
}
