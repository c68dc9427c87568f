// Stand-in for the VoxelBusters native plugins (the device's dialog and share sheet): a dialog waits for Press, a share is recorded.
using System;
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
	public delegate void AlertDialogCompletion(string buttonPressed);

	public delegate void SharingCompletion(string result);

	public static class NPBinding
	{
		public static readonly UI UI = new UI();
		public static readonly Sharing Sharing = new Sharing();
	}

	public class AlertDialog
	{
		public string Title;
		public string Message;
		public string[] Buttons;
	}

	public class UI
	{
		private AlertDialogCompletion _onCompletion;

		public AlertDialog Dialog { get; private set; }

		/// <summary>
		/// No dialog appears: the buttons are logged and the callback waits until Press is called
		/// with one of them, where the plugin shows a native dialog.
		/// </summary>
		public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, AlertDialogCompletion onCompletion)
		{
			Dialog = new AlertDialog { Title = title, Message = message, Buttons = buttons };
			_onCompletion = onCompletion;
			UnityEngine.Debug.Log("Dialog \"" + title + "\": " + message + " [" + string.Join(" | ", buttons ?? new string[0]) + "]");
		}

		public bool Press(string buttonText)
		{
			if (Dialog == null || Dialog.Buttons == null || Array.IndexOf(Dialog.Buttons, buttonText) < 0)
			{
				return false;
			}
			AlertDialogCompletion onCompletion = _onCompletion;
			Dialog = null;
			_onCompletion = null;
			onCompletion?.Invoke(buttonText);
			return true;
		}

		// Only places the popover on iPad; nothing to do here.
		public void SetPopoverPointAtLastTouchPosition()
		{
		}
	}

	public class Sharing
	{
		public readonly List<ShareSheet> shown = new List<ShareSheet>();

		/// <summary>
		/// The completion gets "Shared" at once, with no sheet shown and no user choice, unlike the
		/// plugin's native share sheet.
		/// </summary>
		public void ShowView(ShareSheet sheet, SharingCompletion onCompletion)
		{
			string imageName = sheet != null && sheet.Image != null ? sheet.Image.name : null;
			UnityEngine.Debug.Log("Share sheet: text=" + sheet?.Text + " url=" + sheet?.URL + " image=" + imageName);
			shown.Add(sheet);
			onCompletion?.Invoke("Shared");
		}
	}

	public class ShareSheet
	{
		public string Text;
		public string URL;
		public UnityEngine.Texture2D Image;

		public void AttachImage(UnityEngine.Texture2D texture)
		{
			Image = texture;
		}
	}
}
