/*
 * Sparse map from int id to object that stores values in blocks of four: id >> 2 picks a block and
 * id % 4 picks a slot, so id 10 is slot 2 of block 2. The blocks are kept sorted by block id in
 * the first _length entries of _entities and are found by binary search. The getter caches the
 * last id and its value, and the last block its search found, so repeated or nearby lookups skip
 * work; AddEntity drops the block cache when an insertion shifts it.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType
{
	/// <summary>
	/// Represents ValueTable object
	/// </summary>
	internal sealed class ValueTable
	{
        /// <summary>
        /// Represents ValueEntity object
        /// </summary>
        private struct ValueEntity
		{
			public int   Id;
			public object[]  Values;
		}

		private ValueEntity[] _entities = new ValueEntity[0];
		private int _length;
		private int _lastId = -1;
		private object _lastValue;

		private int _lastEntityId = -1;
		private int _lastEntityIndex = -1;

		public object this[int id]
		{
			get
			{
				if (_lastId == id) return _lastValue;
				if (_length == 0) return null;

				int entityId = id >> 2;
				// A hit on the cached block reads the slot directly, with no search.
				if (_lastEntityId == entityId) return _entities[_lastEntityIndex].Values[id % 4];


				int minIndex = 0;
				// The first and last blocks are checked before searching, so ids outside the
				// stored range return null straight away.
				if (entityId <= _entities[minIndex].Id)
				{
					if (entityId == _entities[minIndex].Id)
					{
						_lastId = id;
						_lastValue = _entities[minIndex].Values[id % 4];
						return _lastValue;
					}
					return null;
				}

				int maxIndex = _length - 1;
				if (entityId >= _entities[maxIndex].Id)
				{
					if (entityId == _entities[maxIndex].Id)
					{
						_lastId = id;
						_lastValue = _entities[maxIndex].Values[id % 4];
						return _lastValue;
					}
					return null;
				}

				minIndex += 1;
				maxIndex -= 1;

				// Because blocks are sorted, the cached block bounds the search to the side of it
				// where entityId must lie.
				if (_lastEntityId != -1)
				{
					if (_lastEntityId < entityId)
						minIndex = _lastEntityIndex + 1;
					else
						maxIndex = _lastEntityIndex - 1;
				}

				while (minIndex <= maxIndex)
				{
					int testIndex = (minIndex + maxIndex) / 2;
					int testedId = _entities[testIndex].Id;

					if (testedId == entityId)
					{
						_lastId = id;
						_lastValue = _entities[testIndex].Values[id % 4];

						_lastEntityId = entityId;
						_lastEntityIndex = testIndex;

						return _lastValue;
					}
					if (testedId < entityId)
					{
						minIndex = testIndex + 1;
					}
					else
					{
						maxIndex = testIndex - 1;
					}
				}

				// A miss is cached as null too, so repeating the same lookup returns at once.
				_lastId = id;
				_lastValue = null;
				return _lastValue;
			}
			set
			{
				// Keeps the getter's cached value in step with the write.
				if (_lastId == id) _lastValue = value;

				int entityId = id >> 2;

				int minIndex = 0;
				int maxIndex = _length - 1;
				int index = 0;

				while (minIndex <= maxIndex)
				{
					index = (minIndex + maxIndex) / 2;
					int testedId = _entities[index].Id;

					if (testedId == entityId)
					{
						_entities[index].Values[id % 4] = value;
						return;
					}
					if (testedId < entityId)
					{
						index += 1;
						minIndex = index;
					}
					else
					{
						index -= 1;
						maxIndex = index;
					}
				}

				// Writing null where no block exists adds nothing; writing null into an existing
				// block only clears that slot, and the block stays.
				if (value != null)
				{
					this.AddEntity(minIndex, entityId, id % 4, value);
				}
			}
		}

		private void AddEntity(int index, int id, int valueIndex, object value)
		{
			// Inserting at or before the cached block moves it right by one, so the cache would
			// point at the wrong block and is cleared.
			if (index <= _lastEntityIndex)
			{
				_lastEntityId = -1;
				_lastEntityIndex = -1;
			}

			if (_length == _entities.Length)
			{
				// Capacity starts at 4 and then doubles, and the two copies leave a gap at index
				// for the new block.
				ValueEntity[] newEntities = new ValueEntity[(_length == 0 ? 4 : _length * 2)];
				Array.Copy(_entities, 0, newEntities, 0, index);
				Array.Copy(_entities, index, newEntities, index + 1, _length - index);
				newEntities[index].Id = id;
				newEntities[index].Values = new object[4];
				newEntities[index].Values[valueIndex] = value;
				_entities = newEntities;
			}
			else
			{
				Array.Copy(_entities, index, _entities, index + 1, _length - index);
				_entities[index].Id = id;
				_entities[index].Values = new object[4];
				_entities[index].Values[valueIndex] = value;
			}

			_length++;
		}
	}
}
