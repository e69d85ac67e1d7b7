/*
 * Gives each table cell component a reuse key.
 */
using UnityEngine;

namespace Prinovio
{

	public class TableViewCell : MonoBehaviour
	{
		public virtual string reuseIdentifier
		{
			get
			{
				// Uses the runtime type's short name, so a subclass named ScoreCell yields
				// "ScoreCell" unless it overrides this property.
				return this.GetType().Name;
			}
		}
	}
}
