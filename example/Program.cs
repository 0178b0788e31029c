/*
 * Runs a round trip on Customer, Product and Region records against the database named in
 * App.config. It saves two customers, loads one by key, changes and saves it, then reloads it to
 * show the change. It then finds customers by city, counts them and reads one page. Finally it
 * saves a product and a region, prints the region with Inspect, deletes the rows it added, and
 * prints the count again.
 */
using System;
using NDO;
using NDOTest;

namespace Example
{
	/// <summary>
	/// A short tour of NDO on the Northwind records; the provider and connection come from App.config.
	/// </summary>
	public class Program
	{
		public static void Main()
		{
			Customer c = new Customer();
			c.CustomerID = "EXA01"; c.CompanyName = "Example One"; c.City = "Berlin";
			Console.WriteLine("save EXA01: " + c.Save());
			c = new Customer();
			c.CustomerID = "EXA02"; c.CompanyName = "Example Two"; c.City = "Berlin";
			Console.WriteLine("save EXA02: " + c.Save());

			Customer loaded = new Customer();
			loaded.LoadByKey("EXA01");
			Console.WriteLine("loaded: " + loaded.CustomerID + " " + loaded.CompanyName + " " + loaded.City);
			// An update writes the columns set since the load, and must set every NOT NULL column.
			loaded.CompanyName = "Example One Ltd"; loaded.City = "Paris";
			Console.WriteLine("update: " + loaded.Save());
			// A fresh Customer is loaded so the printed values come from the database, not from
			// the edited object.
			loaded = new Customer();
			loaded.LoadByKey("EXA01");
			Console.WriteLine("changed: " + loaded.CompanyName + " " + loaded.City);

			Customer finder = new Customer();
			// The == on the column field is passed to Where as a condition, and Find then runs the
			// query built on finder.
			finder.Query.Where(finder._City == "Berlin");
			foreach (Customer found in finder.Find())
			{
				Console.WriteLine("in Berlin: " + found.CustomerID + " " + found.CompanyName);
			}
			Console.WriteLine("count: " + new Customer().Count());
			foreach (Customer row in new Customer().Find(0, 1))
			{
				Console.WriteLine("page 0 of size 1: " + row.CustomerID);
			}

			Product p = new Product();
			p.ProductName = "Example Tea"; p.UnitPrice = 4.5m; p.Discontinued = false;
			Console.WriteLine("save product: " + p.Save());
			Region r = new Region();
			r.RegionID = 99; r.Description = "Example Region";
			Console.WriteLine("save region: " + r.Save());
			Console.Write(r.Inspect(false));

			Product pq = new Product();
			Console.WriteLine("delete product: " + pq._ProductName.EQ("Example Tea").Delete());
			Console.WriteLine("delete region: " + ActiveRecord.DeleteById(typeof(Region), 99));
			Console.WriteLine("delete EXA01: " + ActiveRecord.DeleteById(typeof(Customer), "EXA01"));
			Console.WriteLine("delete EXA02: " + ActiveRecord.DeleteById(typeof(Customer), "EXA02"));
			Console.WriteLine("count after: " + new Customer().Count());
		}
	}
}
