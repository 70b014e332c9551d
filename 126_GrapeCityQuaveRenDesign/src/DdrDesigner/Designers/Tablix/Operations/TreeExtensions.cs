using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
    /// <summary>
    /// Моделируем TreeTraversal (обход дерева).
    /// Похоже на LinQ, но работает с элементами дерева.
    /// </summary>
    internal static class TreeExtensions
    {
        /// <summary>
        /// Обход дерева (рекурсивно), вернет все элементы удовлетворющие условиям <see cref="predicate"/>.
        /// </summary>
        /// <typeparam name="TR">Тип элемента дерева</typeparam>
        /// <param name="items">Дерево</param>
        /// <param name="getNext">Как перейти к следующему элементу</param>
        /// <param name="predicate">Отбор элементов при поиске</param>
        /// <returns>Найденные элементы дерева</returns>
        public static IEnumerable<TR> Traverse<TR>(this IEnumerable<TR> items, Func<TR, IEnumerable<TR>> getNext, Func<TR, bool> predicate) =>
            Traverse(items, getNext, false, predicate);

        /// <summary>
        /// Обход дерева (рекурсивно), вернет все элементы удовлетворющие условиям <see cref="predicate"/>.
        /// </summary>
        /// <typeparam name="TR">Тип элемента дерева</typeparam>
        /// <param name="items">Дерево</param>
        /// <param name="getNext">Как перейти к следующему элементу</param>
        /// <param name="forceTraverse">Заставляет обойти все дерево до краев</param>
        /// <param name="predicate">Отбор элементов при поиске</param>
        /// <returns>Найденные элементы дерева</returns>
        public static IEnumerable<TR> Traverse<TR>(this IEnumerable<TR> items, Func<TR, IEnumerable<TR>> getNext, bool forceTraverse, Func<TR, bool> predicate) =>
            Traverse(items, getNext, forceTraverse, predicate, _ => false);
        /// <summary>
        /// Обход дерева (рекурсивно), вернет все элементы удовлетворющие условиям <see cref="predicate"/>.
        /// </summary>
        /// <typeparam name="TR">Тип элемента дерева</typeparam>
        /// <param name="items">Дерево</param>
        /// <param name="getNext">Как перейти к следующему элементу</param>
        /// <param name="forceTraverse">Заставляет обойти все дерево до краев</param>
        /// <param name="predicate">Отбор элементов при поиске</param>
        /// <param name="stop">Условия при которых нужно прекратить дальнейший обход</param>
        /// <returns>Найденные элементы дерева</returns>
        public static IEnumerable<TR> Traverse<TR>(this IEnumerable<TR> items, Func<TR, IEnumerable<TR>> getNext, bool forceTraverse, Func<TR, bool> predicate, Func<TR, bool> stop) =>
            TraverseImpl(items, getNext, forceTraverse, (item, _) => predicate(item), (item, _) => stop(item), 0, (i, _) => i);

        /// <summary>
        /// Обход дерева (рекурсивно), вернет все элементы удовлетворющие условиям <see cref="predicate"/>.
        /// Агрегация — аккумулирование данных при обходе дерева.
        /// </summary>
        /// <typeparam name="TR">Тип элемента дерева</typeparam>
        /// <typeparam name="TAggregate">Тип агрегата</typeparam>
        /// <param name="items">Дерево</param>
        /// <param name="getNext">Как перейти к следующему элементу</param>
        /// <param name="forceTraverse">Заставляет обойти все дерево до краев</param>
        /// <param name="predicate">Отбор элементов при поиске</param>
        /// <param name="stop">Условия при которых нужно прекратить дальнейший обход</param>
        /// <param name="aggregate">Аккумулирует данные при обходе дерева (обычно простую арифметику)</param>
        /// <returns>Найденные элементы дерева</returns>
        public static IEnumerable<TR> Traverse<TR, TAggregate>(this IEnumerable<TR> items,
                                                Func<TR, IEnumerable<TR>> getNext,
                                                bool forceTraverse,
                                                Func<TR, TAggregate, bool> predicate,
                                                Func<TR, TAggregate, bool> stop,
                                                Func<TAggregate, TR, TAggregate> aggregate) =>
            TraverseImpl(items, getNext, forceTraverse, predicate, stop, typeof(TAggregate) == typeof(Length) ? (TAggregate)Convert.ChangeType(Length.Zero, typeof(TAggregate)) : default(TAggregate), aggregate);

        /// <summary>
        /// Обход дерева (рекурсивно), вернет все элементы удовлетворющие условиям <see cref="predicate"/>.
        /// Агрегация — аккумулирование данных при обходе дерева.
        /// </summary>
        /// <typeparam name="TR">Тип элемента дерева</typeparam>
        /// <typeparam name="TAggregate">Тип агрегата</typeparam>
        /// <param name="items">Дерево</param>
        /// <param name="getNext">Как перейти к следующему элементу</param>
        /// <param name="forceTraverse">Заставляет обойти все дерево до краев</param>
        /// <param name="predicate">Отбор элементов при поиске</param>
        /// <param name="stop">Условия при которых нужно прекратить дальнейший обход</param>
        /// <param name="seed">Аккумулятор для данных</param>
        /// <param name="aggregate">Аккумулирует данные при обходе дерева (обычно простую арифметику)</param>
        /// <returns>Найденные элементы дерева</returns>
        public static IEnumerable<TR> Traverse<TR, TAggregate>(this IEnumerable<TR> items,
                                                 Func<TR, IEnumerable<TR>> getNext,
                                                 bool forceTraverse,
                                                 Func<TR, TAggregate, bool> predicate,
                                                 Func<TR, TAggregate, bool> stop,
                                                 TAggregate seed,
                                                 Func<TAggregate, TR, TAggregate> aggregate) =>
            TraverseImpl(items, getNext, forceTraverse, predicate, stop, seed, aggregate);

        /// <summary>
        /// Обход дерева (рекурсивно), вернет все элементы удовлетворющие условиям <see cref="predicate"/>.
        /// Агрегация — аккумулирование данных при обходе дерева.
        /// </summary>
        /// <typeparam name="TR">Тип элемента дерева</typeparam>
        /// <typeparam name="TAggregate">Тип агрегата</typeparam>
        /// <param name="items">Дерево</param>
        /// <param name="getNext">Как перейти к следующему элементу</param>
        /// <param name="forceTraverse">Заставляет обойти все дерево до краев</param>
        /// <param name="predicate">Отбор элементов при поиске</param>
        /// <param name="stop">Условия при которых нужно прекратить дальнейший обход</param>
        /// <param name="seed">Аккумулятор для данных</param>
        /// <param name="process">Аккумулирует данные при обходе дерева (обычно простую арифметику)</param>
        /// <returns>Найденные элементы дерева</returns>
        private static IEnumerable<TR> TraverseImpl<TR, TAggregate>(this IEnumerable<TR> items,
                                                  Func<TR, IEnumerable<TR>> getNext,
                                                  bool forceTraverse,
                                                  Func<TR, TAggregate, bool> predicate,
                                                  Func<TR, TAggregate, bool> stop,
                                                  TAggregate seed,
                                                  Func<TAggregate, TR, TAggregate> process)
        {
            // Predicate and getNext are not checked here; a null predicate fails only on the first
            // item, and a null getNext only when the walk first descends.
            if (stop == null) throw new ArgumentNullException(nameof(stop));
            if (process == null) throw new ArgumentNullException(nameof(process));

            // The sequence is lazy: nothing below runs, including the aggregate side effects,
            // until the caller enumerates the result.
            foreach (var item in items)
            {
                // The aggregate is computed before the predicate and the stop check, so both see
                // the value including the current item. For sizes 2 and 3 on a path, the second
                // node sees 5, its end distance from the start of the walk.
                var aggr = process(seed, item);

                if (predicate(item, aggr))
                {
                    yield return item;

                    // Only top-level items are pruned on a match when forceTraverse is false; a
                    // matching item then yields and its children are skipped.
                    if (!forceTraverse)
                        continue;
                }

                // A stopped item has already been tested by the predicate, so it may still be
                // yielded; stop only prevents descending into it.
                if (stop(item, aggr))
                    continue;

                // Children are always fully walked (forceTraverse true), so a match below the top
                // level never prunes its own subtree; only the stop delegate does. The child
                // aggregate starts from this item's value, so each node sees the sum along its own
                // path.
                foreach (var i in TraverseImpl(getNext(item), getNext, true, predicate, stop, aggr, process))
                    yield return i;
            }
        }

        /// <summary>
        /// Обходит дерево до корневого элемента (<see cref="FindRoot"/>), агрегируя.
        /// </summary>
        /// <typeparam name="TAggregate">Тип агрегата</typeparam>
        /// <param name="target">Элемент с которого начинаем обход</param>
        /// <param name="aggregate">Аккумулятор</param>
        private static IEnumerable<INode> TraverseUp<TAggregate>(INode target, Func<TAggregate, INode, TAggregate> aggregate) =>
            Traverse(new[] { target }, i => i == null ? null : new[] { i.Parent }, true, (_, __) => true, (i, __) => i == null || i.Parent == null, aggregate);

        /// <summary>
        /// Обходит дерево вверх в поисках ближайшего предка (или самого элемента), удовлетворяющего условию. Элементы распологаются иерархически.
        /// </summary>
        /// <param name="node">Элемент с которого начинаем обход</param>
        /// <param name="predicate">Условия отбора элементов</param>
        public static IEnumerable<INode> FindClosestAncestorOrSelf(this INode node, Func<INode, bool> predicate) =>
            Traverse(new[] { node }, i => i == null ? null : new[] { i.Parent }, false, predicate: predicate,
                     stop: i => { if (i != null && i.Parent != null) return predicate(i); return true; });

        /// <summary>
        /// <para>Возвращает <c>True</c>, если данный узел (<paramref name="node"/>) является крайним левым или крайним правым элементом поддерева с корнем <paramref name="ancestor"/>.</para>
        /// <para>В противном случае возвращается значение <c>False</c>.</para>
        /// </summary>
        /// <param name="node">Текущий узел.</param>
        /// <param name="ancestor">Корень поддерева, в котором нужно проверить, является ли текущий узел (<paramref name="node"/>) крайним левым или крайним правым.</param>
        public static bool IsOutermostDescendant(this INode node, INode ancestor) => IsOutermostDescendant(node, ancestor, left: true) || IsOutermostDescendant(node, ancestor, left: false);

        /// <summary>
        /// <para>Возвращает <c>True</c>, если данный узел (<paramref name="node"/>) является крайним левым или крайним правым дочерним элементом поддерева с корнем <paramref name="ancestor"/>.</para>
        /// <para>В противном случае возвращается значение <c>False</c>.</para>
        /// </summary>
        /// <param name="node">Текущий узел.</param>
        /// <param name="ancestor">Корень поддерева, в котором нужно проверить, является ли <paramref name="node"/> крайним левым/правым дочерним узлом.</param>
        /// <param name="left">Определяет, нужно ли проверять, является ли текущий узел (<paramref name="node"/>) крайним левым, или крайним правым.</param>
        public static bool IsOutermostDescendant(this INode node, INode ancestor, bool left)
        {
            // With node equal to ancestor's child chain of zero length, or a null node, the result
            // stays true.
            bool isOutermost = true;

            // The walk goes up through parents and is enumerated only for its side effect on
            // isOutermost; the predicate never matches, so the array is always empty.
            Traverse<INode, bool>(new[] { node }, i => i == null ? null : new[] { i.Parent }, false,
                          predicate: (i, outermost) => false,
                          stop: (i, outermost) => i == null || i.Parent.Equals(ancestor) || !outermost,
                          seed: true,
                          aggregate: (outermost, i) => isOutermost = outermost && (left ?
                                          i.Parent.Children.First() :
                                          i.Parent.Children.Last()).Equals(i)).ToArray();
            // Each step ANDs whether the current node is the first (or last) child of its parent,
            // and the walk stops once the parent is the ancestor or the chain is broken. For a
            // node that is the first child of a parent which is itself the second child of the
            // ancestor, the left check gives true && false = false.
            return isOutermost;
        }

        /// <summary>
        /// Обход дерева от <paramref name="root"/> в глубину, берем ноды удовлетворяющие условиям <paramref name="startDistance"/> и <paramref name="endDistance"/>.
        /// </summary>
        /// <param name="root">Корень в иерархии.</param>
        /// <param name="startDistance">Позиция левой границы (в пространстве координат) относительно корня.</param>
        /// <param name="endDistance">Позиция правой границы относительно корня.</param>
        public static IEnumerable<INode> FindNodesInBounds(this INode root, Length startDistance, Length endDistance)
        {
            // The bounds are widened by one twip on each side so a node whose edges land on the
            // limits, within rounding, is still included.
            var start = startDistance - Length.FromTwips(1f, startDistance.OriginalUnit);
            var end = endDistance + Length.FromTwips(1f, endDistance.OriginalUnit);

            // The aggregate is the end distance of a node from the start of root's own extent,
            // including root's size; aggr - node.Size is the node's start. A node is taken when it
            // starts at or after start and ends at or before end; descent stops once a node ends
            // past end, since its children start no earlier.
            return Traverse<INode, Length>(new[] { root }, i => i.Children, forceTraverse: false,
                 predicate: (node, aggr) => { var itIsItself = node.Equals(root); return !itIsItself && aggr - node.Size >= start ? aggr <= end : false; },
                 stop: (node, aggr) => { var itIsItself = node.Equals(root); return !itIsItself && aggr > end; }, aggregate: (aggr, node) => aggr + node.Size);
        }

        /// <summary>
        /// Обход дерева от <paramref name="root"/> в глубину, берем ноды удовлетворяющие условиям <paramref name="distance"/> и <paramref name="predicate"/>.
        /// </summary>
        /// <param name="root">Корень в иерархии.</param>
        /// <param name="distance">Позиция (в пространстве координат) относительно корня.</param>
        /// <param name="predicate">Дополнительные условия для отбора нод.</param>
        private static IEnumerable<INode> FindNodesAtDistance(this INode root, Length distance, Func<INode, bool> predicate) =>
            Traverse<INode, Length>(new[] { root }, i => i.Children, forceTraverse: true,
                 predicate: (node, aggr) => { var itIsItself = node.Equals(root); return !itIsItself && TreeOperations.AlmostEquals(aggr - node.Size, distance) ? predicate(node) : false; },
                 stop: (node, aggr) => { var itIsItself = node.Equals(root); return !itIsItself && aggr > distance; }, aggregate: (aggr, node) => aggr + node.Size);

        #region oldreper
        /// <summary>
        /// Возвращает корневой элемент дерева, в котором расположен данный элемент.
        /// </summary>
        /// <param name="node">Дерево, в котором нужно найти корень.</param>
        public static INode FindRoot(this INode node) => Traverse(new[] { node }, n => new[] { n.Parent }, false, n => Node.IsRootNode(n), n => Node.IsRootNode(n)).Single();

        /// <summary>
        /// Возвращает листья дерева.
        /// </summary>
        /// <param name="root">Дерево, в котором нужно найти листья.</param>
        public static IEnumerable<INode> FindLeafs(this INode root) => Traverse(new[] { root }, c => c.Children, c => !c.Children.Any());

        /// <summary>
        /// Возвращает отсортированные границы уровней дерева <paramref name="root"/>.
        /// </summary>
        /// <param name="root">Дерево, границы уровней которого нужно получить.</param>
        public static IEnumerable<Length> LevelsBounds(this INode root) => root.CollectNodesBounds().OrderBy(b => b);

        /// <summary>
        /// Собирает границы нод (расстояния до их концов) в иерархии.
        /// </summary>
        /// <param name="root">Корень среза или иерархии.</param>
        private static IEnumerable<Length> CollectNodesBounds(this INode root)
        {
            // Despite the name, this set holds end distances; with Length.Zero added it also gives
            // the starting edge, so boundary k is the start of level k.
            HashSet<Length> nodeStartDistances = new HashSet<Length>();
            nodeStartDistances.Add(Length.Zero);
            CollectNodeEndDistances(root, Length.Zero, nodeStartDistances);
            return nodeStartDistances;
        }

        private static void CollectNodeEndDistances(INode node, Length nodeStartDistance, HashSet<Length> nodeStartDistances)
        {
            // Duplicate ends from sibling subtrees collapse in the set, so levels of equal depth
            // along different branches count once.
            nodeStartDistances.Add(node.Size + nodeStartDistance);
            foreach (var n in node.Children)
                CollectNodeEndDistances(n, node.Size + nodeStartDistance, nodeStartDistances);
        }

        /// <summary>
        /// Cобирает ноды дерева по определенному уровню (величине вложенности).
        /// </summary>
        /// <param name="root">Корень ноды с которой начинаем обход дерева.</param>
        /// <param name="level">Уровень на котором проводим сбор нод.</param>
        /// <param name="predicate">Доплнительное условие для ноды.</param>
        public static IEnumerable<INode> FindNodesAtLevel(this INode root, int level, Func<INode, bool> predicate)
        {
            // The list is sorted ascending, so level indexes boundaries from the nearest edge; a
            // level past the last boundary throws ArgumentOutOfRangeException.
            var distance = root.LevelsBounds().ToList()[level];

            // Nodes are matched by their start equalling the boundary within tolerance, so a node
            // that spans several levels is found only at the level where it starts.
            return root.FindNodesAtDistance(distance, predicate);
        }

        /// <summary>
        /// Точка начала расстояния, которое занимает нода.
        /// </summary>
        /// <param name="node">Нода.</param>
        public static Length StartPos(this INode node) => node.Parent.GetDistance();

        /// <summary>
        /// Точка конца расстояния, которое занимает нода.
        /// </summary>
        /// <param name="node">Нода.</param>
        public static Length EndPos(this INode node) => node.GetDistance();

        /// <summary>
        /// Обходит дерево до корневого элемента, аккумулируя размеры элементов дерева <see cref="INode.Size"/>,
        /// начиная с <paramref name="target"/>.
        /// </summary>
        /// <param name="target">Дерево, размер по вертикали или горизонтали которого нужно найти.</param>
        private static Length GetDistance(this INode target)
        {
            // The lambda writes each running sum here as the walk goes up; after the walk this
            // holds the sum of sizes from target to the topmost node reached.
            Length previousAggregation = Length.Zero;

            // LastOrDefault forces full enumeration so every ancestor's size is added; the yielded
            // items themselves are ignored.
            TraverseUp<Length>(target, (aggr, node) => previousAggregation = aggr + node.Size).LastOrDefault();

            return previousAggregation;
        }
        #endregion
    }
}
