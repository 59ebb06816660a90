using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void QuickMatchCreatesARoomAndLoadsItsLevel()
	{
		InLobby();
		Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
		Find<bg3d_MainPhoton>().OnCreateLevel0_Clicked();
		Host.Frame(5);
		Assert.True(Logged("FAiled to join random"));
		Assert.Equal(PeerState.Joined, PhotonNetwork.connectionStateDetailed);
		Assert.Equal(Scenes.Level, Application.loadedLevelName);
		Assert.False(photon_mainmenu.Instance.m_txtLoading.enabled);
		NoErrors();
	}
}
