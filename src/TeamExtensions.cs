using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// These extension methods for PhotonPlayer make it easier to get and set a player's
/// team, which is stored as a ExitGames.Client.Photon.Hashtable.
/// </summary>
internal static class TeamExtensions
{
    /// <summary>
    /// Gets this player's current team. Note: This defaults to PunTeams.Team.none.
    /// </summary>
    /// <param name="player">The player whose team is to be checked.</param>
    public static PunTeams.Team GetTeam(this PhotonPlayer player)
    {
        object teamId;
        // The team is stored as a byte, so the unboxing cast needs exactly a byte value.
        if (player.customProperties.TryGetValue("team", out teamId))
        {
            return (PunTeams.Team)(byte)teamId;
        }

        // Players who never picked a team count as none.
        return PunTeams.Team.none;
    }

    /// <summary>
    /// Sets the current team for this player.
    /// Internally, the teams are stored in the Custom Props as byte 0, 1 or 2.
    /// </summary>
    /// <param name="player">The player whose team is to be set.</param>
    /// <param name="team">The new team of this player.</param>
    public static void SetTeam(this PhotonPlayer player, PunTeams.Team team)
    {
        // Only warns and then goes on to set the property anyway.
        if (!PhotonNetwork.connectedAndReady)
        {
            Debug.LogWarning("JoinTeam was called in state: "+PhotonNetwork.connectionStateDetailed+". Not connectedAndReady.");
        }

        PunTeams.Team currentTeam = player.GetTeam();
        // Properties are sent only when the team actually changes.
        if (currentTeam != team)
        {
            Hashtable props = new Hashtable();
            // Stored as a byte to match the unboxing cast in GetTeam.
            props.Add("team", (byte)team);
            player.SetCustomProperties(props);
        }
    }
}
