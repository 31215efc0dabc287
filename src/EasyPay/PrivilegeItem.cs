/*
 * A purchasable privilege. Items order by DigitalPrice alone, so the display Price text plays no
 * part, and comparing with null throws.
 */
using System;

namespace EasyPay
{
    public class PrivilegeItem : IComparable<PrivilegeItem>
    {
        public string Key { set; get; }
        public string Title { set; get; }
        public string Price { set; get; }
        public double DigitalPrice { set; get; }
        public int? VIPType { set; get; }

        public int CompareTo(PrivilegeItem other)
        {
            return DigitalPrice.CompareTo(other.DigitalPrice);
        }
    }
}
