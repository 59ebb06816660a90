using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Reserves the player property key for scores.
/// </summary>
/// <remarks>
/// The score is kept in the player's custom properties and handled by the extension methods in ScoreExtensions.
/// </remarks>
public class PunPlayerScores : MonoBehaviour
{
    /// <summary>
    /// Custom property key shared by every score read and write.
    /// </summary>
    public const string PlayerScoreProp = "score";

    public PunPlayerScores()
    {
    }
}

internal static class ScoreExtensions
{
    /// <summary>
    /// Replaces the score outright; the custom-properties call handles syncing it to other clients.
    /// </summary>
    public static void SetScore(this PhotonPlayer player, int newScore)
    {
        Hashtable scoreProp = new Hashtable();
        scoreProp[PunPlayerScores.PlayerScoreProp] = newScore;
        player.SetCustomProperties(scoreProp);
    }

    public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent)
    {
        // The sum is built from the locally cached value, so it starts from 0 when no score has
        // been set.
        int current = player.GetScore();
        current = current + scoreToAddToCurrent;

        Hashtable scoreProp = new Hashtable();
        scoreProp[PunPlayerScores.PlayerScoreProp] = current;
        player.SetCustomProperties(scoreProp);
    }

    public static int GetScore(this PhotonPlayer player)
    {
        object score;
        // The stored value must be a boxed int, or the cast below throws.
        if (player.customProperties.TryGetValue(PunPlayerScores.PlayerScoreProp, out score))
        {
            return (int) score;
        }
        return 0;
    }
}
