// Stand-in for CodeStage Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt and ObscuredLong
// as CUser.cs uses them. They hold the plain value (no obscuring); implicit conversions both ways carry
// the arithmetic and comparisons (`x += n` works as x = x + n). No detector types are used by src/,
// so CCheatDetectionManager's callbacks are never raised.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		private readonly int value;
		private ObscuredInt(int value) { this.value = value; }
		public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
		public static implicit operator int(ObscuredInt value) => value.value;
		public override string ToString() => value.ToString();
		public string ToString(string format) => value.ToString(format);
		public override bool Equals(object obj) => obj is ObscuredInt o ? o.value == value : obj is int i && i == value;
		public override int GetHashCode() => value.GetHashCode();
	}

	public struct ObscuredLong
	{
		private readonly long value;
		private ObscuredLong(long value) { this.value = value; }
		public static implicit operator ObscuredLong(long value) => new ObscuredLong(value);
		public static implicit operator long(ObscuredLong value) => value.value;
		public override string ToString() => value.ToString();
		public override bool Equals(object obj) => obj is ObscuredLong o ? o.value == value : obj is long l && l == value;
		public override int GetHashCode() => value.GetHashCode();
	}
}
