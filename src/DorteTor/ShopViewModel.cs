using System.Collections.Generic;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using UniRx;
using UnityEngine;

namespace DorteTor
{
    //상점의 탭 또는 카테고리에 대한 정보
    public class ShopInfomationDecs
    {
        /// <summary>
        /// The entries at the same position in the category and tab arrays belong together.
        /// </summary>
        public int[] shopCategoryIdx;        //tb_ShopCategory의 Idx의 배열 0~2를 적용하고있음
        public int[] tapCategoryIdx;         //(그에 맞는) tb_ShopTap의 Idx의 배열 6~7을 적용하고있음
        public List<ShopProductInfo> shopProductInfo;
        public List<DorteTor.Service.Param.Event> eventType;
    }

    public class ShopProductInfo
    {
        public int productIndex;            //구매할 productIdx -> tb_ProductList
        /// <summary>
        /// Negative values are flags rather than counts, so check for -1 and -2 before treating the
        /// value as a purchase count.
        /// </summary>
        public int buyCnt;              //보유한 를 구매했는지에 대한 카운트, -1의 경우는 무제한, -2는 비공개상품
    }

    //상품 정보에 대한 UI쪽 정보
    public class ItemUIDesc
    {
        public tb_ProductList ProductList;//상품정보
        public tb_Item ItemList;           //아이템 판매 상품일 경우 대상의 상세정보
        public tb_PartnerItemEx PartnerItemList;     //파트너 뽑기 상품의경우 대상의 상세 정보
    }
}
