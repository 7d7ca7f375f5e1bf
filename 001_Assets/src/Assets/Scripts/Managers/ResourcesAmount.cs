/*
 * Holds one integer count per ResourceType, from food and building materials to the four worker
 * kinds, in an array sized by Res_MaxIndex. The indexers and named properties read and write the
 * same slots. The bulk methods compare, add, subtract or zero the counts slot by slot, and
 * ResetWorkers and ResetAllButWorkers separate the worker slots from the rest. Every method
 * changes this instance in place.
 */
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class ResourcesAmount
	{
		/// <summary>
		/// A shared loop counter reused by the methods instead of a local variable.
		/// </summary>
		private int i;
		private int[] resources = new int[(int)ResourceType.Res_MaxIndex];

		public ResourcesAmount()
		{
			Clear();
		}
		/// <summary>
		/// Zeros the array through this(), then copies every slot from clone into this instance's
		/// own array, so later changes to one object do not affect the other.
		/// </summary>
		public ResourcesAmount(ResourcesAmount clone) : this()
		{
			for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
			{
				resources[i] = clone[i];
			}
		}

		/// <summary>
		/// True when any of food, gem, stone or wood is non-zero; sheepfold and the worker slots
		/// are not checked.
		/// </summary>
		public bool haveResources
		{
			get
			{
				return food != 0 || gem != 0 || stone != 0 || wood != 0;
			}
		}

		public bool haveWorkers
		{
			get
			{
				return worker != 0 || wizard != 0 || fireman != 0 || humorist != 0;
			}
		}

		/// <summary>
		/// There is no range check: an index outside 0 to Res_MaxIndex−1 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public int this[int type]
		{
			get { return resources[type]; }
			set { resources[type] = value; }
		}
		public int this[ResourceType type]
		{
			get { return resources[(int)type]; }
			set { resources[(int)type] = value; }
		}

		public void Clear()
		{
			for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
			{
				resources[i] = 0;
			}
		}

		/// <summary>
		/// True when every slot covers the requested amount. With ignoreWorkers, a shortfall in the
		/// four worker slots is skipped. For example, having 1 worker and 5 food against a cost of
		/// 2 workers and 3 food fails normally but passes with ignoreWorkers.
		/// </summary>
		public bool IsEnoughResources(ResourcesAmount resourcesToDecrease, bool ignoreWorkers = false)
		{
			for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
			{
				if (resources[i] < resourcesToDecrease[i])
				{
					if(ignoreWorkers && (i == (int)ResourceType.Res_Worker || i == (int)ResourceType.Res_Fireman || i == (int)ResourceType.Res_Wizard || i == (int)ResourceType.Res_Humorist))
					{
						continue; //пропускаем если не хватает работников, если ignoreWorkers == true
					}
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Compares only the four worker slots, each with &gt;=.
		/// </summary>
		public bool IsEnoughWorkers(ResourcesAmount target)
		{
			return (worker >= target.worker && fireman >= target.fireman && wizard >= target.wizard && humorist >= target.humorist);
		}

		public void AddResources(ResourcesAmount resourcesToAdd)
		{
			for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
			{
				resources[i] += resourcesToAdd[i];
			}
		}

		/// <summary>
		/// Checks the full cost, workers included. With forced set, it subtracts regardless and the
		/// counts can go negative; for example, 3 wood minus 5 leaves −2 and still returns true.
		/// </summary>
		public bool DecreaseResources(ResourcesAmount resourcesToDecrease, bool forced = false)
		{
			if (IsEnoughResources(resourcesToDecrease) || forced)
			{
				for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
				{
					resources[i] -= resourcesToDecrease[i];
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Zeros the worker slots in place and returns this for chaining. Call it on a copy to keep
		/// the original counts.
		/// </summary>
		public ResourcesAmount ResetWorkers()
		{
			worker = 0;
			wizard = 0;
			fireman = 0;
			humorist = 0;
			return this;
		}

		/// <summary>
		/// Zeros every slot except the four worker kinds, in place, and returns this.
		/// </summary>
		public ResourcesAmount ResetAllButWorkers()
		{
			for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
			{
				if (i != (int)ResourceType.Res_Worker && i != (int)ResourceType.Res_Fireman && i != (int)ResourceType.Res_Wizard && i != (int)ResourceType.Res_Humorist)
				{
					resources[i] = 0;
				}
			}
			return this;
		}

		/// <summary>
		/// Builds a new list on each read, in the order worker, fireman, wizard, humorist, holding
		/// only the kinds with non-zero counts.
		/// </summary>
		public List<ResourceType> WorkersTypes
		{
			get
			{
				var types = new List<ResourceType>();
				if (worker != 0)
					types.Add(ResourceType.Res_Worker);

				if (fireman != 0)
					types.Add(ResourceType.Res_Fireman);

				if (wizard != 0)
					types.Add(ResourceType.Res_Wizard);

				if (humorist != 0)
					types.Add(ResourceType.Res_Humorist);

				return types;
			}
		}

		public int food
		{
			get { return resources[(int)ResourceType.Res_Food]; }
			set { resources[(int)ResourceType.Res_Food] = value; }
		}
		public int wood
		{
			get { return resources[(int)ResourceType.Res_Wood]; }
			set { resources[(int)ResourceType.Res_Wood] = value; }
		}
		public int stone
		{
			get { return resources[(int)ResourceType.Res_Stone]; }
			set { resources[(int)ResourceType.Res_Stone] = value; }
		}
		public int gem
		{
			get { return resources[(int)ResourceType.Res_Gem]; }
			set { resources[(int)ResourceType.Res_Gem] = value; }
		}

		public int sheepfold
		{
			get { return resources[(int)ResourceType.Res_Sheepfold]; }
			set { resources[(int)ResourceType.Res_Sheepfold] = value; }
		}

		public int worker
		{
			get { return resources[(int)ResourceType.Res_Worker]; }
			set { resources[(int)ResourceType.Res_Worker] = value; }
		}
		public int fireman
		{
			get { return resources[(int)ResourceType.Res_Fireman]; }
			set { resources[(int)ResourceType.Res_Fireman] = value; }
		}
		public int wizard
		{
			get { return resources[(int)ResourceType.Res_Wizard]; }
			set { resources[(int)ResourceType.Res_Wizard] = value; }
		}
		public int humorist
		{
			get { return resources[(int)ResourceType.Res_Humorist]; }
			set { resources[(int)ResourceType.Res_Humorist] = value; }
		}
	}
}
