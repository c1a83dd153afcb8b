using UnityEngine;

namespace DorteTor
{
    public partial class Shop_Ui
    {
        /// <summary>
        /// Each group's looping list fills its cells from the product list ShopViewModel.ListUp made
        /// last: item and currency products in item rows, partner items in partner rows and supply
        /// boxes in package rows.
        /// </summary>
        private void OnEnable()
        {
            _itemTab.ScrollRect.initializeCellFunc = OnInitializeItemCell;
            _currencyTab.ScrollRect.initializeCellFunc = OnInitializeItemCell;
            _parentTab.ScrollRect.initializeCellFunc = OnInitializePartnerCell;
            _packageTab.ScrollRect.initializeCellFunc = OnInitializePackageCell;
        }

        private void OnInitializeItemCell(Transform cell, int index)
        {
            var desc = _shopViewModel.GetItemProductByIndex(index);
            cell.GetComponent<ItemShopListUnit>().Setup(desc.ProductList, desc.ItemList, desc.PartnerItemList);
        }

        private void OnInitializePartnerCell(Transform cell, int index)
        {
            var desc = _shopViewModel.GetItemProductByIndex(index);
            cell.GetComponent<PartnerShopListUnit>().Setup(desc.ProductList, desc.PartnerItemList);
        }

        private void OnInitializePackageCell(Transform cell, int index)
        {
            var desc = _shopViewModel.GetItemProductByIndex(index);
            cell.GetComponent<PackageShopListUnit>().Setup(desc.ProductList, desc.ItemList);
        }
    }
}
