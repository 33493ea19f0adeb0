/*
 * Turns a string-keyed dictionary, whose nested values are further dictionaries and object arrays,
 * into typed order, address and order line objects. The Zamówienia constructor reads each known
 * key only when it is present. It converts whole numbers with Convert.ToInt32, money and rates
 * with Helpers.ParserPrzecinekKropka applied to the value's string form, and text with ToString.
 * It hands the billingAddress and deliveryAddress dictionaries to AdresyZamówienia and each
 * element of the products array to Towar, and both follow the same pattern. Absent keys leave the
 * defaults: 0 for numbers, null for strings and nested objects, and DateTime.MinValue for the
 * date.
 */
using SynchronizatorECommerce2Ksiegowy;
using System;
using System.Collections.Generic;

namespace RedCartSklep.Orders
{
    /// <summary>
    /// One order, filled only from the dictionary given to its constructor; keys the constructor
    /// does not list are ignored.
    /// </summary>
    public class Zamówienia
    {
        public Int32 order_id { get; set; }
        public Int32 user_id { get; set; }
        public DateTime date { get; set; }
        public Int32 status_id { get; set; }
        public Decimal sum { get; set; }
        public Int32 payment_id { get; set; }
        public Int32 user_order { get; set; }
        public Int32 shipping_id { get; set; }
        public Decimal shipping_cost { get; set; }
        public String email { get; set; }
        public String delivery_code { get; set; }
        public String code { get; set; }
        public Int32 confirm { get; set; }
        public String notes { get; set; }
        public Int32 currency_id { get; set; }
        public Decimal currency_rate { get; set; }
        public Decimal paid { get; set; }
        public String ip_address { get; set; }
        public Decimal shipping_vat_value { get; set; }
        public Int32 code_id { get; set; }
        public Int32 lang_id { get; set; }
        public Int32 origin { get; set; }
        /// <summary>
        /// Null when the dictionary has no billingAddress key, and likewise deliveryAddress below.
        /// </summary>
        public AdresyZamówienia billingAddress { get; set; }
        public AdresyZamówienia deliveryAddress { get; set; }
        /// <summary>
        /// Null, not empty, when the products key is absent; otherwise holds one Towar per array
        /// element, in array order.
        /// </summary>
        public List<Towar> products { get; set; }

        /// <summary>
        /// Convert.ToInt32 turns a null value into 0, but a non-numeric string throws. The money
        /// fields and the currency rate go through Helpers.ParserPrzecinekKropka and keep its
        /// decimal result.
        /// </summary>
        public Zamówienia(Dictionary<String, Object> o)
        {
            if (o.ContainsKey("order_id")) order_id = Convert.ToInt32(o["order_id"]);
            if (o.ContainsKey("user_id")) user_id = Convert.ToInt32(o["user_id"]);
            // Convert.ToDateTime parses a string value with the current culture's date format, so
            // the same text can read differently under other regional settings; a null value gives
            // DateTime.MinValue.
            if (o.ContainsKey("date")) date = Convert.ToDateTime(o["date"]);
            if (o.ContainsKey("status_id")) status_id = Convert.ToInt32(o["status_id"]);
            // Unlike the Int32 fields, the decimal fields call ToString on the value first, so a
            // key mapped to null throws NullReferenceException instead of yielding zero.
            if (o.ContainsKey("sum")) sum = Helpers.ParserPrzecinekKropka(o["sum"].ToString());
            if (o.ContainsKey("payment_id")) payment_id = Convert.ToInt32(o["payment_id"]);
            if (o.ContainsKey("user_order")) user_order = Convert.ToInt32(o["user_order"]);
            if (o.ContainsKey("shipping_id")) shipping_id = Convert.ToInt32(o["shipping_id"]);
            if (o.ContainsKey("shipping_cost")) shipping_cost = Helpers.ParserPrzecinekKropka(o["shipping_cost"].ToString());
            // String fields take the value's ToString, so a number such as 5 becomes "5"; a null
            // value throws.
            if (o.ContainsKey("email")) email = o["email"].ToString();
            if (o.ContainsKey("delivery_code")) delivery_code = o["delivery_code"].ToString();
            if (o.ContainsKey("code")) code = o["code"].ToString();
            if (o.ContainsKey("confirm")) confirm = Convert.ToInt32(o["confirm"]);
            if (o.ContainsKey("notes")) notes = o["notes"].ToString();
            if (o.ContainsKey("currency_id")) currency_id = Convert.ToInt32(o["currency_id"]);
            if (o.ContainsKey("currency_rate")) currency_rate = Helpers.ParserPrzecinekKropka(o["currency_rate"].ToString());
            if (o.ContainsKey("paid")) paid = Helpers.ParserPrzecinekKropka(o["paid"].ToString());
            if (o.ContainsKey("ip_address")) ip_address = o["ip_address"].ToString();
            if (o.ContainsKey("shipping_vat_value")) shipping_vat_value = Helpers.ParserPrzecinekKropka(o["shipping_vat_value"].ToString());
            if (o.ContainsKey("code_id")) code_id = Convert.ToInt32(o["code_id"]);
            if (o.ContainsKey("lang_id")) lang_id = Convert.ToInt32(o["lang_id"]);
            if (o.ContainsKey("origin")) origin = Convert.ToInt32(o["origin"]);
            // The value must be a Dictionary<String, Object>; the as cast turns any other type
            // into null, and the AdresyZamówienia constructor then calls ContainsKey on that null.
            if (o.ContainsKey("billingAddress")) billingAddress = new AdresyZamówienia(o["billingAddress"] as Dictionary<String, Object>);
            if (o.ContainsKey("deliveryAddress")) deliveryAddress = new AdresyZamówienia(o["deliveryAddress"] as Dictionary<String, Object>);

            if (o.ContainsKey("products"))
            {
                // 1000 is only the starting capacity; the list still grows if the array holds more
                // elements.
                products = new List<Towar>(1000);
                // The value must be an Object[]; any other collection type becomes null through
                // the as cast, and the foreach then throws.
                foreach (var prod in (o["products"] as Object[]))
                {
                    var obj = prod as Dictionary<String, Object>;
                    var towar = new Towar(obj);
                    products.Add(towar);
                }
            }
        }
    }

    /// <summary>
    /// One address of an order; the constructor copies address_id, order_id and type as Int32 and
    /// every other key as its ToString text.
    /// </summary>
    public class AdresyZamówienia
    {
        public Int32 address_id { get; set; }
        public Int32 order_id { get; set; }
        public Int32 type { get; set; }
        public String firstname { get; set; }
        public String lastname { get; set; }
        public String company { get; set; }
        public String tax_id { get; set; }
        public String pesel { get; set; }
        public String city { get; set; }
        public String postcode { get; set; }
        public String street1 { get; set; }
        public String street2 { get; set; }
        public String state { get; set; }
        public String country { get; set; }
        public String phone { get; set; }
        public String country_code { get; set; }

        /// <summary>
        /// o must not be null, since every line calls ContainsKey on it.
        /// </summary>
        public AdresyZamówienia(Dictionary<String, Object> o)
        {
            if (o.ContainsKey("address_id")) address_id = Convert.ToInt32(o["address_id"]);
            if (o.ContainsKey("order_id")) order_id = Convert.ToInt32(o["order_id"]);
            if (o.ContainsKey("type")) type = Convert.ToInt32(o["type"]);
            if (o.ContainsKey("firstname")) firstname = o["firstname"].ToString();
            if (o.ContainsKey("lastname")) lastname = o["lastname"].ToString();
            if (o.ContainsKey("company")) company = o["company"].ToString();
            if (o.ContainsKey("tax_id")) tax_id = o["tax_id"].ToString();
            if (o.ContainsKey("pesel")) pesel = o["pesel"].ToString();
            if (o.ContainsKey("city")) city = o["city"].ToString();
            if (o.ContainsKey("postcode")) postcode = o["postcode"].ToString();
            if (o.ContainsKey("street1")) street1 = o["street1"].ToString();
            if (o.ContainsKey("street2")) street2 = o["street2"].ToString();
            if (o.ContainsKey("state")) state = o["state"].ToString();
            if (o.ContainsKey("country")) country = o["country"].ToString();
            if (o.ContainsKey("phone")) phone = o["phone"].ToString();
            if (o.ContainsKey("country_code")) country_code = o["country_code"].ToString();
        }
    }

    /// <summary>
    /// One order line; price, discount_perc, tax_value and weight are decimals parsed from text,
    /// and the rest are Int32 or strings.
    /// </summary>
    public class Towar
    {
        public Int32 id { get; set; }
        public Int32 order_id { get; set; }
        public Int32 product_id { get; set; }
        public Int32 stock_id { get; set; }
        public Decimal price { get; set; }
        public Decimal discount_perc { get; set; }
        public Int32 quantity { get; set; }
        public String name { get; set; }
        public String code { get; set; }
        public Decimal tax_value { get; set; }
        public String unit { get; set; }
        public Decimal weight { get; set; }

        public Towar(Dictionary<String, Object> o)
        {
            if (o.ContainsKey("id")) id = Convert.ToInt32(o["id"]);
            if (o.ContainsKey("order_id")) order_id = Convert.ToInt32(o["order_id"]);
            if (o.ContainsKey("product_id")) product_id = Convert.ToInt32(o["product_id"]);
            if (o.ContainsKey("stock_id")) stock_id = Convert.ToInt32(o["stock_id"]);
            // quantity must be whole: a string such as "2.5" makes Convert.ToInt32 throw
            // FormatException, while a boxed double 2.5 is rounded to the even neighbour, 2.
            if (o.ContainsKey("quantity")) quantity = Convert.ToInt32(o["quantity"]);
            if (o.ContainsKey("price")) price = Helpers.ParserPrzecinekKropka(o["price"].ToString());
            if (o.ContainsKey("discount_perc")) discount_perc = Helpers.ParserPrzecinekKropka(o["discount_perc"].ToString());
            if (o.ContainsKey("tax_value")) tax_value = Helpers.ParserPrzecinekKropka(o["tax_value"].ToString());
            if (o.ContainsKey("weight")) weight = Helpers.ParserPrzecinekKropka(o["weight"].ToString());
            if (o.ContainsKey("name")) name = o["name"].ToString();
            if (o.ContainsKey("code")) code = o["code"].ToString();
            if (o.ContainsKey("unit")) unit = o["unit"].ToString();
        }
    }
}
