/*
 * Holds one tenant row for a grid: name, number of active accounts, creation time in UTC and an
 * active flag.
 */
using System;

namespace Jaldezo.Shared.Models.Tenants
{
    public class TenantGridModel
    {

        public string Id { get; set; }

        public string Name { get; set; }

        public int NumActiveAccounts { get; set; }

        public DateTime DateCreatedUtc { get; set; }

        public bool IsActive { get; set; }
    }
}
