/*
 * Plain data holder for a purchasable item. The price stays text, and VIPType may be null.
 */
namespace EasyPay.Model
{
    public class PurchaseItem
    {
        public string Name { set; get; }
        public string Price { set; get; }
        public string StoreID { set; get; }
        public bool IsRecommand { set; get; }
        public int? VIPType { set; get; }
    }
}
