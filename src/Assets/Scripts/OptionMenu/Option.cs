/*
 * Four states: the options menu, volume settings, and volume confirm and reset dialogs.
 */
namespace Scene.OptionMenu
{
	// オプション画面で操作中の画面.
	public enum Option
	{
		OptionsMenu,
		VolumeSettingMenu,
		VolumeConfirmDialog,
		VolumeResetDialog,
	}
}
