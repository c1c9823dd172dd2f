//
// フラグの集まり(セーブデータ用)
//
namespace Haunted
{
	/// <summary>
	/// Length is fixed at construction; the saved data stores that length before the values.
	/// </summary>
	public class Flags
	{
		bool[] flags_;

		public Flags(int count)
		{
			flags_ = new bool[count];
		}

		public bool this[int index]
		{
			get { return flags_[index]; }
			set { flags_[index] = value; }
		}

		public int count
		{
			get { return flags_.Length; }
		}
	}
}
