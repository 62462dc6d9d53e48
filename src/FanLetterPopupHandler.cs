/*
 * Shows the fan-letter popup, counting and saving each exposure and setting the static Shown flag,
 * which nothing here resets. Sending opens native feedback, grants and saves 100 coins and marks
 * the letter as sent. It then opens RewardPopup with a matching coin reward, whose callback also
 * calls Scene.ClosePopup.
 */
using UnityEngine;

public class FanLetterPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public static bool Shown
	{
		get;
		private set;
	}

	void Awake()
	{
		Director.InspectPublicField(this);
	}

	public void DoDataExchange()
	{
	}	

	public void OnEnterPopup(object param)
	{
		Shown = true;
		Data.DataContainer.Data.gameData.record.FanLetterExposeCount++;
		Data.DataContainer.Data.gameData.SaveContext();

		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnClickClose(tk2dUIItem item)
	{
		Scene.ClosePopup();
	}

	void OnClickSend(tk2dUIItem item)
	{
		PriveLio.NativeInterface.SendFeedback("feedback@studio.example", "[FANLETTER]");
		PriveLio.Wallet.Gain("coin", 100, "fanletter");
		PriveLio.Wallet.Save();
		Data.DataContainer.Data.gameData.record.SentFanLetter = true;
		Data.DataContainer.Data.gameData.SaveContext();

		BMSoundHelper.Play("button_click");
		RewardItem reward = new RewardItem();
		reward.Type = REWARD_ITEM_TYPE.COIN;
		// This count is only displayed, so it must match the 100 coins granted to the wallet
		// above.
		reward.Count = 100;
		reward.Title = "THANKS A LOT!";
		reward.Description = "THANKS FOR SENDING YOUR IDEA.\nTHIS IS OUR SMALL GIFT.";

		Scene.ShowPopup("RewardPopup", reward, (object param) =>
		{
			Scene.ClosePopup();
		});
	}
}
