/*
 * Tracks invalidation in a graph of nodes, each listing what it depends on and what depends on it.
 * MarkDirty flags a node and marks its graph pending. The next Clean on any node first flushes the
 * graph, pushing dirtiness from every dirty node down through its dependencies. It then cleans the
 * node's dependents before running the node's own callback. A node must join a DependencyGraph,
 * through AddNode or as the target of AddDependency, before MarkDirty or Clean, since both use its
 * graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal class Dependency
	{
		public bool IsDirty
		{
			get
			{
				return this.isDirty;
			}
		}

		public IEnumerable<Dependency> Dependencies
		{
			get
			{
				return this.dependencies;
			}
		}

		public IEnumerable<Dependency> Dependents
		{
			get
			{
				return this.dependents;
			}
		}

		public Dependency(Action onClean = null)
		{
			this.onClean = onClean;
		}

		public void MarkDirty()
		{
			if (!this.isDirty)
			{
				this.isDirty = true;
				this.graph.MarkPending();
			}
		}

		/// <summary>
		/// Dependents are cleaned before this node's callback runs: if A depends on B, B.Clean runs
		/// A's callback first, then B's.
		/// </summary>
		public void Clean()
		{
			this.graph.Flush();
			if (this.isDirty)
			{
				foreach (Dependency dependent in this.Dependents)
				{
					dependent.Clean();
				}
				this.onClean?.Invoke();
				this.isDirty = false;
			}
		}

		public void AddDependency(Dependency dependency)
		{
			// Throws when this node has no graph or the dependency already belongs to another
			// graph; otherwise the dependency is pulled into this node's graph.
			if (this.graph == null || (dependency.graph != null && dependency.graph != this.graph))
			{
				throw new InvalidOperationException();
			}
			this.dependencies.Add(dependency);
			dependency.dependents.Add(this);
			dependency.graph = this.graph;
		}

		public void RemoveDependency(Dependency dependency)
		{
			this.dependencies.Remove(dependency);
			dependency.dependents.Remove(this);
			// A dependency with no dependents left leaves the graph, unless it was added as a
			// node.
			if (dependency.dependents.Count == 0 && dependency.graph != null && !dependency.graph.Nodes.Contains(dependency))
			{
				dependency.graph = null;
			}
		}

		private bool isDirty;

		private Dependency.DependencyGraph graph;

		private readonly Action onClean;

		private readonly List<Dependency> dependencies = new List<Dependency>();

		private readonly List<Dependency> dependents = new List<Dependency>();

		internal class DependencyGraph
		{
			public IEnumerable<Dependency> Nodes
			{
				get
				{
					return this.nodes;
				}
			}

			public void AddNode(Dependency node)
			{
				this.nodes.Add(node);
				node.graph = this;
			}

			public void RemoveNode(Dependency node)
			{
				if (this.nodes.Remove(node))
				{
					node.graph = null;
				}
			}

			public void MarkPending()
			{
				this.pending = true;
			}

			public void Flush()
			{
				if (this.pending)
				{
					this.PropagateAll();
					this.pending = false;
				}
			}

			private void PropagateAll()
			{
				foreach (Dependency node in this.nodes)
				{
					this.Propagate(node);
				}
			}

			/// <summary>
			/// Dirtiness flows transitively: if A is dirty and depends on B, which depends on C,
			/// Propagate(A) marks B, and recursing into B then marks C.
			/// </summary>
			private void Propagate(Dependency node)
			{
				if (node.IsDirty)
				{
					foreach (Dependency dependency in node.Dependencies)
					{
						dependency.isDirty = true;
					}
				}
				foreach (Dependency dependency in node.Dependencies)
				{
					this.Propagate(dependency);
				}
			}

			private readonly List<Dependency> nodes = new List<Dependency>();

			private bool pending;
		}
	}
}
