/*
 * Collects the outcome of a product sync: patch requests for remote products that already exist,
 * and create requests, each paired with the local product row it was built from.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class SyncProductResult
    {
        public List<PatchProductRequest> RemoteProductsToUpdate
        {
            get { return _RemoteProductsToUpdate; }
            set { _RemoteProductsToUpdate = value; }
        }
    

        public List<(CreateProductRequest createProductRequest, DbSmsProduct dbProduct)> RemoteProductsToCreate
        {
            get { return _RemoteProductsToCreate; }
            set { _RemoteProductsToCreate = value; }
        }

        private List<PatchProductRequest> _RemoteProductsToUpdate;
        /// <summary>
        /// Tuple element names exist only at compile time, so this unnamed tuple list is the same
        /// type as the named one the property exposes.
        /// </summary>
        private List<(CreateProductRequest, DbSmsProduct)> _RemoteProductsToCreate;

        /// <summary>
        /// Both lists start empty, so callers can add to them without null checks.
        /// </summary>
        public SyncProductResult()
        {
            RemoteProductsToUpdate = new List<PatchProductRequest>();
            RemoteProductsToCreate = new List<(CreateProductRequest, DbSmsProduct)>();
        }
    }
}
