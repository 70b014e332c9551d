/*
 * Resolves ADO.NET provider factories and connection adapters by provider invariant name from a
 * supplied list of DataProviderInfo entries, falling back to the inherited DataProvidersFactory
 * lookup when the list gives no answer. The constructor keeps the list and wraps the private
 * FindFactory and FindAdapter lookups with FuncExtensions.Memoize. The public GetFactory and
 * GetAdapter overrides call those wrappers and use the base result whenever they return null.
 * Adapter lookup can throw ArgumentException when an entry's types cannot be resolved or
 * instantiated.
 */
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Web.Designer;
using GrapeCity.BI.Data.DataProviders;
using System;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Globalization;
using System.Linq;
namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    /// <summary>
    ///     A Data provider factory.
    /// </summary>
    internal class
        CustomDataProvidersFactory :
            DataProvidersFactory
    {
        /// <summary>
        /// Provider entries searched by InvariantName; the first entry with a matching name wins,
        /// so a later entry with the same name is never used.
        /// </summary>
        private readonly
            Collection<DataProviderInfo
            >
            providers;

        /// <summary>
        /// Wrapper around FindFactory set in the constructor; GetFactory calls only this delegate,
        /// not FindFactory directly.
        /// </summary>
        private
            Func<
            string,
            DbProviderFactory
            >
            getFactory;

        /// <summary>
        /// Wrapper around FindAdapter set in the constructor; GetAdapter calls only this delegate,
        /// not FindAdapter directly.
        /// </summary>
        private
            Func<
            string,
            IDbConnectionAdapter
            >
            getAdapter;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CustomDataProvidersFactory" /> class.
        /// </summary>
        /// <param name="providersCollection">
        ///     An information <see cref="Collection{DataProviderInfo}" />.
        /// </param>
        public CustomDataProvidersFactory(
            Collection<
                DataProviderInfo
            > providersCollection
        )
        {
            providers
                =
                    providersCollection;
            // The Memoize arguments are passed exactly as shown; changes to how a name maps to a
            // factory belong in FindFactory, since the wrapper only delegates to it.
            getFactory
                =
                    FuncExtensions
                        .
                        Memoize(
                            new Func<string, DbProviderFactory>(FindFactory),
                            true,
                            null,
                            null
                        );
            getAdapter
                =
                    FuncExtensions
                        .
                        Memoize
                        (new Func<string, IDbConnectionAdapter>(FindAdapter),
                            true,
                            null,
                            null);
        }

        /// <summary>
        ///     Gets the factory.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        ///     The provider factory name.
        /// </returns>
        public override
            DbProviderFactory
            GetFactory(
                string
                    name
            )
        {
            // A null from the list-based lookup hands the name to the inherited factory lookup, so
            // a name absent from providers resolves only through base.GetFactory.
            return
                getFactory(
                    name
                )
                ??
                base
                    .GetFactory(
                        name
                    );
        }

        /// <summary>
        ///     Gets the adapter.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        ///     The adapter name.
        /// </returns>
        public override
            IDbConnectionAdapter
            GetAdapter(
                string
                    name
            )
        {
            // Null from the list-based lookup covers both a name with no matching entry and an
            // entry without an adapter type name; either way base.GetAdapter is used.
            return
                getAdapter(
                    name
                )
                ??
                base
                    .GetAdapter(
                        name
                    );
        }

        private
            DbProviderFactory
            FindFactory(
                string
                    name
            )
        {
            // Exact, case-sensitive string comparison of each entry's InvariantName against the
            // requested name.
            var
                providerInfo
                    =
                        providers
                            .FirstOrDefault(
                                x =>
                                    x.
                                        InvariantName
                                    ==
                                    name
                            );
            // A null InvariantName on the lookup result is treated as no match, returning null so
            // GetFactory falls back to the base class.
            if (providerInfo
                    .InvariantName
                ==
                null
            )
            {
                return
                    null;
            }

            // The matching entry is turned into a factory by
            // DataProviderExtensions.CreateProviderFactory.
            return
                DataProviderExtensions
                    .
                    CreateProviderFactory(providerInfo);
        }

        private
            IDbConnectionAdapter
            FindAdapter(
                string
                    name
            )
        {
            // Same first-match, case-sensitive lookup as FindFactory.
            var
                obj
                    =
                        providers
                            .FirstOrDefault(
                                x =>
                                    x.
                                        InvariantName
                                    ==
                                    name
                            );
            switch (
                obj
                    .InvariantName
            )
            {
                case
                    null:
                    return
                        null;
                default:
                    // The entry's provider type must resolve even though only the adapter type is
                    // instantiated below; an unresolvable AssemblyQualifiedName fails with
                    // ArgumentException instead of falling back to the base adapter.
                    if (
                        Type
                            .
                            GetType(
                                obj
                                    .
                                    AssemblyQualifiedName
                            )
                        ==
                        null
                    )
                    {
                        throw new
                            ArgumentException(
                                string
                                    .Format(
                                        CultureInfo
                                            .
                                            InvariantCulture,
                                        "The adapter type '{0}' associated with provider name '{1}' could not be resolved.",
                                        obj
                                            .
                                            AssemblyQualifiedName,
                                        obj
                                            .
                                            InvariantName
                                    )
                            );
                    }

                    // An entry with no adapter type name yields null, so for example a listed
                    // provider without an adapter still gets base.GetAdapter; this check runs only
                    // after the provider type resolved.
                    if (
                        string
                            .IsNullOrEmpty(
                                obj
                                    .
                                    AdapterAssemblyQualifiedName
                            )
                    )
                    {
                        return
                            null;
                    }

                    var adapterType
                        = Type
                            .GetType(
                                obj
                                    .
                                    AdapterAssemblyQualifiedName
                            );
                    // A non-null static member named Instance on the adapter type, read through
                    // GetStaticVal, is preferred; only when that yields null and the type resolved
                    // is a new instance made with its public parameterless constructor, and the
                    // as-cast gives null when that object does not implement IDbConnectionAdapter.
                    IDbConnectionAdapter
                        dbConnectionAdapter
                            = DataProviderTypeExtension
                                .
                                GetStaticVal<IDbConnectionAdapter>(
                                    adapterType,
                                    "Instance"
                                )
                        ??
                        (adapterType != null
                            ? Activator
                                .
                                CreateInstance(
                                    adapterType
                                ) as IDbConnectionAdapter
                            : null);
                    if (
                        dbConnectionAdapter
                        !=
                        null
                    )
                    {
                        return
                            dbConnectionAdapter;
                    }

                    // Reached when the adapter type name did not resolve, neither route produced
                    // an object, or the created object is not an IDbConnectionAdapter; the
                    // exception carries providerName as its parameter name.
                    throw new
                        ArgumentException(
                            string
                                .Format(
                                    CultureInfo
                                        .
                                        InvariantCulture,
                                    "The adapter type '{0}' associated with provider name '{1}' could not be initialized or does not implement '{2}'.",
                                    obj
                                        .
                                        AssemblyQualifiedName
                                    ,
                                    obj
                                        .
                                        InvariantName
                                    ,
                                    typeof(
                                            DbProviderFactory
                                        )
                                    .
                                    FullName
                                ),
                            "providerName"
                        );
            }
        }
    }
}
