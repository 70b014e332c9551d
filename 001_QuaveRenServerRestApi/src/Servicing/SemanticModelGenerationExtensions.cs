/*
 * Narrows what a semantic model generator's tools act on: each method wraps a predicate in a
 * FuncRestriction and appends that one instance to every tool of the matching kind, entity, role
 * or attribute, skipping the rest. Only tools already in generator.Tools at call time are
 * restricted, so these must run after the tool list is built, for example after
 * CreateSemanticModelGenerator clears and refills it.
 */
using System;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.DataModel.RelationalProvider.Generation.SemanticModelTools;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

namespace QuaveRen.Server.RestApi.Servicing
{
    internal static class SemanticModelGenerationExtensions
    {
        public static void RestrictEntities(this ISemanticModelGenerator generator, Func<Entity, bool> restriction)
        {
            // A null predicate throws here, before any tool is changed.
            Restriction<Entity> r = new FuncRestriction<Entity>(restriction);
            foreach (ISemanticModelGeneratorTool tool in generator.Tools)
            {
                EntityTool entityTool = tool as EntityTool;
                if (entityTool != null)
                    entityTool.Entities.Add(r);
            }
        }

        public static void RestrictRoles(this ISemanticModelGenerator generator, Func<Role, bool> restriction)
        {
            Restriction<Role> r = new FuncRestriction<Role>(restriction);
            foreach (ISemanticModelGeneratorTool tool in generator.Tools)
            {
                RoleTool roleTool = tool as RoleTool;
                if (roleTool != null)
                    roleTool.Roles.Add(r);
            }
        }

        public static void RestrictAttributes(this ISemanticModelGenerator generator, Func<Attribute, bool> restriction)
        {
            Restriction<Attribute> r = new FuncRestriction<Attribute>(restriction);
            foreach (ISemanticModelGeneratorTool tool in generator.Tools)
            {
                AttributeTool attributeTool = tool as AttributeTool;
                if (attributeTool != null)
                    attributeTool.Attributes.Add(r);
            }
        }

        /// <summary>
        /// Adapts a plain delegate to the Restriction base class; Matches returns whatever the
        /// delegate returns for the target.
        /// </summary>
        private sealed class FuncRestriction<TTarget> : Restriction<TTarget>
        {
            private readonly Func<TTarget, bool> _restriction;

            public FuncRestriction(Func<TTarget, bool> restriction)
            {
                if (restriction == null)
                    throw new ArgumentNullException(nameof(restriction));

                _restriction = restriction;
            }

            public override bool Matches(TTarget target)
            {
                return _restriction(target);
            }
        }
    }
}
