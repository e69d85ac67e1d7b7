/*
 * Describes one level as a server document: its number, category, name, cannon ball count, XP
 * reward and an array of nested cells, each with a position, type, rotation, value and colour.
 * Levels compare by levelNumber through IComparable, so sorting a collection of them puts the
 * lowest number first.
 */
using System;

namespace PlinkoServerObject
{
	[Serializable]
	public class Level : Evrario.ServerObjectDocument, IComparable<Level>
	{
		public int levelNumber;
		public string categoryID;
		public string name;
		public int cannon_balls;
		public int xpEarned;
		public LevelCell[] cells;

		protected override void AddMappings()
		{
			// Calling the base first keeps the mappings declared in ServerObjectDocument alongside
			// the level's own fields.
			base.AddMappings();
			AddMapping("level_number", () => levelNumber);
			AddMapping("category_id", () => categoryID);
			AddMapping("name", () => name);
			AddMapping("cannon_balls", () => cannon_balls);
			AddMapping("cells", () => cells);
			AddMapping("xp_earned", () => xpEarned);
		}

		/// <summary>
		/// A null argument sorts before this level. Equal level numbers compare as 0, and level 3
		/// against level 7 gives a negative result.
		/// </summary>
		public int CompareTo(Level otherLevel)
		{
			if (otherLevel == null)
				return 1;
			else
				return this.levelNumber.CompareTo(otherLevel.levelNumber);
		}

		[Serializable]
		public class LevelCell : Evrario.ServerObjectBase
		{
			public int positionY;
			public string objectType;
			public int cellType;
			public int rotationalDirection;
			public int rotationalSpeed;
			public int value;
			public int positionX;
			public string color;

			protected override void AddMappings()
			{
				AddMapping("position_y", () => positionY);
				AddMapping("object_type", () => objectType);
				AddMapping("cell_type", () => cellType);
				AddMapping("rotational_direction", () => rotationalDirection);
				AddMapping("rotational_speed", () => rotationalSpeed);
				AddMapping("value", () => value);
				AddMapping("position_x", () => positionX);
				AddMapping("color", () => color);
			}
		}
	}
}
