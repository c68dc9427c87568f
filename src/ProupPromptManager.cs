/*
 * A prompt panel published as Instance. Show sets the message and stores both callbacks, and each
 * button hides the panel before running its callback, if there is one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProupPromptManager : MonoBehaviour
{
	public static ProupPromptManager Instance;

	public GameObject panel;
	public Text message;

	private Action _onOk;
	private Action _onCancel;

	void Awake()
	{
		Instance = this;
	}

	public void Show(string text, Action onOk, Action onCancel)
	{
		message.text = text;
		_onOk = onOk;
		_onCancel = onCancel;
		panel.SetActive(true);
	}

	public void OkClicked()
	{
		Close(_onOk);
	}

	public void CancelClicked()
	{
		Close(_onCancel);
	}

	private void Close(Action action)
	{
		panel.SetActive(false);
		if (action != null)
		{
			action();
		}
	}
}
