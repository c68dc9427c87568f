/*
 * Drives the share-your-best-score prompt and the native share sheet. AskToShareHighScore counts
 * its calls in a PlayerPrefs counter and, once the count reaches Constants.minHighScore, shows a
 * three-button alert; ShareBestScore turns the answer into a new counter value. AttachScreenShot
 * builds the share sheet kept in the static _shareSheet, and ShareClicked later fills it with a
 * score message and shows it, so AttachScreenShot has to run first.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class HelperSharing
{
	/// <summary>
	/// Localized button labels and dialog texts, filled by Localize. ShareBestScore matches the
	/// pressed label against them, so they must be set before the dialog answers.
	/// </summary>
	private static string SBShareBestOk;
	private static string SBNotNow;
	private static string SBNever;
	private static string SBTitle;
	private static string SBMessage;

	private static int nbBest;

	private static ShareSheet _shareSheet;

	private static void Localize()
	{
		SBShareBestOk = Localization.GetText("dialog.shareBestOk");
		SBNotNow = Localization.GetText("dialog.shareBestNotNow");
		SBNever = Localization.GetText("dialog.shareBestNever");
		SBTitle = Localization.GetText("dialog.shareBestTitle");
		SBMessage = Localization.GetText("dialog.shareBestMessage");
	}

	public static void AskToShareHighScore()
	{
		// The first call only creates the counter at 0 and shows nothing.
		if(!PlayerPrefs.HasKey("ppKeyShareBestScore"))
		{
			HelperPlayerPrefs.SetInt("ppKeyShareBestScore",0);
			return;
		}

		nbBest = HelperPlayerPrefs.GetInt("ppKeyShareBestScore");
		// Below the threshold each call just adds one. With minHighScore 3 the counter goes 0, 1,
		// 2, 3, and the fifth call is the first to see the dialog.
		if(nbBest < Constants.minHighScore)
		{
			HelperPlayerPrefs.SetInt("ppKeyShareBestScore",nbBest+1);
			return;
		}

		// At the threshold the dialog appears on every call, because nothing here raises the
		// counter further. A value above the threshold, set by Never, stops the prompt.
		if(HelperPlayerPrefs.GetInt("ppKeyShareBestScore") == Constants.minHighScore)
		{
			Localize();
			NPBinding.UI.ShowAlertDialogWithMultipleButtons(SBTitle,SBMessage , new string[]{SBShareBestOk,SBNotNow, SBNever}, (string _buttonPressed) => ShareBestScore(_buttonPressed));
		}
	}

	private static void ShareBestScore(string _buttonPressed)
	{
		// Ok keeps the counter at the threshold, so the prompt can come back on later calls. Never
		// pushes it one past the threshold, and Not now leaves it unchanged.
		if (_buttonPressed.Equals(SBShareBestOk)) 
		{
			HelperPlayerPrefs.SetInt("ppKeyShareBestScore",Constants.minHighScore);
			HelperGameAnalytics.NewDesignEvent("end:shareBestScore:ok");
			// Passing best = true makes ShareClicked skip its own shareClicked event, since this
			// path has already logged an event.
			ShareClicked(true);
		}
		else if (_buttonPressed.Equals(SBNever)) 
		{
			HelperPlayerPrefs.SetInt("ppKeyShareBestScore",Constants.minHighScore + 1);
			HelperGameAnalytics.NewDesignEvent("end:shareBestScore:never");
		}
		else
		{
			HelperGameAnalytics.NewDesignEvent("end:shareBestScore:later");
		}
	}

	public static void AttachScreenShot(bool shareFromEndGame)
	{
		// Create share sheet
		ShareSheet shareSheet = new ShareSheet();

		// End-game shares attach an image loaded from Resources. Other shares carry a URL instead
		// of an image.
		if(shareFromEndGame)
		{
			// Attach image
			Sprite sprite = Resources.Load<Sprite>("VoxelBusters/fbimage");
			shareSheet.AttachImage(sprite.texture);
		}
		else
		{
			// Set URL for sharing
			shareSheet.URL = "https://social.example/studio";
		}
		
		// Set shared instance
		_shareSheet = shareSheet;
	}

	public static void ShareClicked(bool best, bool shareFromEndGame = true)
	{
		string gameLink;
		// The store link put into the message depends on the running platform, with a fallback
		// link for every other platform.
		switch (Application.platform) {
		case RuntimePlatform.Android:
			gameLink = "https://play.google.com/store/apps/details?id=com.example.tanoojump&hl=fr";
			break;
		case RuntimePlatform.IPhonePlayer:
			gameLink = "https://itunes.apple.com/us/app/tanoojump/id0000000000?ls=1&mt=8";
			break;
		default:
			gameLink = "https://social.example/studio";
			break;
		}

		int currentGame = HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId", 0);
		// The last score is stored per game mode, keyed by the current mode id appended to the key
		// name.
		int shareScore = HelperPlayerPrefs.GetInt("ppKeyLastScore"+currentGame);
		// Only end-game shares get the formatted message text with the score and the link.
		if(shareFromEndGame)
		{
			_shareSheet.Text = Localization.GetTextWithValues("dialog.shareMessage",shareScore,gameLink);
		}
		
		// Set location of error popover if app is running on iPad. No-op otherwise.
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		
		// Show share view
		NPBinding.Sharing.ShowView(_shareSheet, null);

		if(Application.isEditor)
		{
			Debug.Log(_shareSheet.Text);
		}
		
		// GA: track event
		if(!best)
		{
			HelperGameAnalytics.NewDesignEvent("end:shareClicked");
		}
	}

}
