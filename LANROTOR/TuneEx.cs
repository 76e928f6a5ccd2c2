// Owner: hymnody
using System;
using LANROTOR.Recordsets;

namespace LANROTOR
{
	/// <summary>
	/// A tune as a list shows it, under one of its names (its name or its alternate name). Two
	/// are equal when they show the same name for the same tune.
	/// </summary>
	public sealed class TuneEx
	{
		private readonly string name;
		private readonly Tune tune;

		public TuneEx(string name, Tune tune)
		{
			this.name = name;
			this.tune = tune;
		}

		public Tune Tune
		{
			get { return this.tune; }
		}

		public static explicit operator Tune(TuneEx tuneEx)
		{
			return tuneEx == null ? null : tuneEx.tune;
		}

		public override bool Equals(object obj)
		{
			TuneEx tuneEx = obj as TuneEx;
			return tuneEx != null && this.name == tuneEx.name && Object.Equals(this.tune, tuneEx.tune);
		}

		public override int GetHashCode()
		{
			return (this.name == null ? 0 : this.name.GetHashCode()) ^ (this.tune == null ? 0 : this.tune.GetHashCode());
		}

		public override string ToString()
		{
			return this.name;
		}
	}
}
