/*
 * Builds a sales order with one header and one line, using fixed account, item, dimension and
 * warehouse values, and submits it through the manager for company TSPM. Program calls it only
 * under --create-uat, where the blocked transport is not registered, so each run creates an actual
 * order.
 */
using D365.Soap.TKS2D365ServiceGroup;
using D365Library.Managers;
using D365Library.Models;

namespace D365API;

internal static class SalesOrderExample
{
    public static ApiResponse<CreateSalesOrderData> Create(IWarehourseMgrServiceManager manager)
    {
        var header = new TKS2D365_AxdEntity_SalesTable[]
        {
            new()
            {
                CustAccount = "SC02508",
                DeliveryDate = DateTime.Today,
                SalesResponsible = "80258",
                SalesTaker = "80258",
                Transport = "05",
                NumberSequenceGroup = "SO-IL",
                NumberSequenceTable = "SSO-SO",
                PurchOrderFormNum = "UAT-" + Guid.NewGuid().ToString("N")[..16],
                DimensionHeader = "Company,Department,DIM3_BusinessUnit,DIM4_BOINONBOI",
                DimensionValue = "TSPM,12200,02,NONBOI",
                TaxGroup = "VAT",
                InclTax = NoYes.No
            }
        };

        var lines = new TKS2D365_AxdEntity_SalesLine[]
        {
            new()
            {
                ItemId = "113-120-5008",
                SalesQty = 1,
                SalesUnit = "รีม",
                SalesPrice = 1.10m,
                InventDim_cls = new Go5_SVcls_InventDim
                {
                    INVENTSITEID = "SPM",
                    INVENTLOCATIONID = "FG-OTH",
                    WMSLOCATIONID = "A-01"
                }
            }
        };

        // Returns the manager's ApiResponse unchanged. Program reads Success and
        // Data.StorageErrors from it to set the exit code.
        return manager.CreateSalesOrder("TSPM", header, lines, "");
    }
}
