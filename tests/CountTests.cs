/*
 * Checks the ball and coin counters on a started GameManager: spending, earning, the cap, argument
 * checks, saving across a restart, and the refill from time away. Each test starts the game
 * through StartGame, which builds the manager and runs one frame before any count is read. The
 * restart tests then write a "PauseTime" value into PlayerPrefs between Restart and the next
 * start. That value is a DateTime tick count set hours or minutes in the past.
 */
using System;
using UnityEngine;
using Xunit;

public class CountTests : World
{
    private static GameManager StartGame()
    {
        GameManager game = Build<GameManager>();
        Frames(1);
        return game;
    }

    [Fact]
    public void BallsAndCoinsAreSpentEarnedAndCapped()
    {
        GameManager game = StartGame();
        // A new save starts with 3 balls and 1 coin.
        Assert.Equal((3, 1), (game.BallCount, game.CoinCount));

        // 3 + 4 would be 7, but the count stops at the cap of 5, and the call still returns true.
        Assert.True(game.AddBalls(4));
        Assert.Equal(5, game.BallCount);
        // At the cap, adding one more ball is refused.
        Assert.False(game.AddBall());

        // Asking for more balls than are held fails and leaves the count as it was.
        Assert.False(game.RemoveBalls(6));
        Assert.Equal(5, game.BallCount);
        Assert.True(game.RemoveBall());
        Assert.Equal(4, game.BallCount);

        Assert.False(game.RemoveCoins(2));
        Assert.Equal(1, game.CoinCount);
        // 1 + 3 gives 4, and spending one leaves 3.
        Assert.True(game.AddCoins(3));
        Assert.True(game.RemoveCoin());
        Assert.Equal(3, game.CoinCount);

        // Zero and negative amounts are rejected with an exception rather than returning false.
        Assert.Throws<ArgumentException>(() => game.AddBalls(0));
        Assert.Throws<ArgumentException>(() => game.RemoveCoins(-1));
    }

    [Fact]
    public void CountsAreKeptAcrossARestart()
    {
        GameManager game = StartGame();
        game.RemoveBalls(2);
        game.AddCoins(6);

        Restart();
        game = StartGame();

        // 3 − 2 leaves 1 ball and 1 + 6 gives 7 coins, so coins are not held to the ball cap.
        Assert.Equal((1, 7), (game.BallCount, game.CoinCount));
    }

    [Fact]
    public void WholeHoursAwayRefillTheStoredBallsUpToTheCap()
    {
        GameManager game = StartGame();
        game.RemoveBall();
        Restart();
        // 2.5 hours away adds two whole hours, so 3 − 1 = 2 balls becomes 4.
        PlayerPrefs.SetString("PauseTime", DateTime.Now.AddHours(-2.5).Ticks.ToString());
        game = StartGame();
        Assert.Equal(4, game.BallCount);

        Restart();
        // 9 hours away would give 4 + 9, but the count stops at the cap of 5.
        PlayerPrefs.SetString("PauseTime", DateTime.Now.AddHours(-9).Ticks.ToString());
        game = StartGame();
        Assert.Equal(5, game.BallCount);
    }

    [Fact]
    public void LessThanAnHourAwayGivesNoBall()
    {
        GameManager game = StartGame();
        game.RemoveBall();
        Restart();
        PlayerPrefs.SetString("PauseTime", DateTime.Now.AddMinutes(-59).Ticks.ToString());
        game = StartGame();
        // 59 minutes rounds down to zero whole hours, so the 2 balls stay 2.
        Assert.Equal(2, game.BallCount);
    }
}
