/*
 * Read-only title, file name and unknown flag of a track.
 */
namespace Scene.BonusMenu
{
	// 再生リストに並ぶ音声データ (BGM, バイノーラルボイス).
	public interface IAudio
	{
		string Title { get; }
		string FileName { get; }
		bool IsUnknown { get; }
	}
}
