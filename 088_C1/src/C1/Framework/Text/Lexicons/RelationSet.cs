/*
 * Keeps a list of relations and answers one-step neighbor queries over them. FindReachableEnds
 * follows each relation in its own direction from the given IDs, and Form follows it backwards.
 * Neither query is transitive, and both return each neighbor once, in the order first found. IDs
 * are compared with == on object, which is reference identity, so relations and queries must use
 * the same instances.
 */
namespace C1.Framework.Text.Lexicons
{
	using System;
	using System.Collections;

    internal class RelationSet
    {
        protected IList Relations
        {
            get { return relations; }
        }

        public void Add( IRelation relation )
        {
            this.Relations.Add( relation );
        }

        public void Remove( IRelation relation )
        {
            this.Relations.Remove( relation );
        }

        /// <summary>
        /// Normal and Bidirectional relations that start at a given ID yield their end; Reverse and
        /// Bidirectional ones that end at it yield their start. E.g. with A→B Normal and C↔A
        /// Bidirectional, {A} gives [B, C]. A null or empty input gives an empty array.
        /// </summary>
        public object[] FindReachableEnds( object[] starts )
        {
            if ( starts == null || starts.Length == 0 )
            {
                return new object[0];
            }

            ArrayList list = new ArrayList();

            for ( int i = 0; i < starts.Length; i++ )
            {
                for ( int j = 0; j < this.Relations.Count; j++ )
                {
                    IRelation relation = this.Relations[j] as IRelation;
                    if ( relation != null )
                    {
                        if ( relation.Direction == RelationDirections.Normal || relation.Direction == RelationDirections.Bidirectional )
                        {
                            if ( relation.Start == starts[i] && ( !list.Contains( relation.End ) ) )
                            {
                                list.Add( relation.End );
                            }
                        }

                        if ( relation.Direction == RelationDirections.Reverse || relation.Direction == RelationDirections.Bidirectional )
                        {
                            if ( relation.End == starts[i] && ( !list.Contains( relation.Start ) ) )
                            {
                                list.Add( relation.Start );
                            }
                        }
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// The mirror of FindReachableEnds: the same relations give [C] for {A}, since only C↔A can
        /// be walked backward into A.
        /// </summary>
        public object[] Form( object[] ends )
        {
            if ( ends == null || ends.Length == 0 )
            {
                return new object[0];
            }

            ArrayList list = new ArrayList();

            for ( int i = 0; i < ends.Length; i++ )
            {
                for ( int j = 0; j < this.Relations.Count; j++ )
                {
                    IRelation relation = this.Relations[j] as IRelation;
                    if ( relation != null )
                    {
                        if ( relation.Direction == RelationDirections.Reverse || relation.Direction == RelationDirections.Bidirectional )
                        {
                            if ( relation.Start == ends[i] && ( !list.Contains( relation.End ) ) )
                            {
                                list.Add( relation.End );
                            }
                        }

                        if ( relation.Direction == RelationDirections.Normal || relation.Direction == RelationDirections.Bidirectional )
                        {
                            if ( relation.End == ends[i] && ( !list.Contains( relation.Start ) ) )
                            {
                                list.Add( relation.Start );
                            }
                        }
                    }
                }
            }

            return list.ToArray();
        }

        private IList relations = new ArrayList();
    }
}
