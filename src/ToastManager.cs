/// <summary>
/// Shows toasts on the game's notification bar.
/// </summary>
public static class ToastManager
{
	public static void QueueToast(string title, string text)
	{
		PopupManager.SendNotification(title + "\n" + text, 3f);
	}
}
