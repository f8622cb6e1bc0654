/*
 * Writes each player's kill count to their score text and each team's score to its team text.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UISystem
{
    public static void UpdatePlayerHUD(PlayerKillsScoreList playerKillScores, PlayerShotScoreList playerShots, TeamScoresList TeamScores)
    {
        for (var i = 0; i < playerKillScores.Count; i++)
        {
            var scoreRef = playerKillScores.Scores[i].Reference;
            var playerKills = playerKillScores.PlayerKillses[i];
            // Uses MathUtil.ToStringCached for the kill count, whereas team scores below call
            // ToString on every call.
            scoreRef.ScoreText.text = MathUtil.ToStringCached(playerKills.Kills.Count);
        }

        for (var i = 0; i < playerShots.Count; i++)
        {
            var scoreRef = playerShots.Scores[i].Reference;
            var shots = playerShots.Shotses[i];
        }

        for (var i = 0; i < TeamScores.Count; i++)
        {
            var teamScore = TeamScores.TeamScores[i];
            teamScore.References.ScoreText.text = teamScore.Score.ToString();
        }
    }
}
