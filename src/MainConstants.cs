using UnityEngine;

public class MainConstants : MonoBehaviour {
	/// <summary>
	/// Goal per level with its day limit at the same index in days; both tables must keep the same
	/// length.
	/// </summary>
	public static readonly int[] goals = {7600,
										  21000,
										  42000,
										  81000,

										  138000,
										  190000,
										  285000,
										  390000,

										  530000,
										  670000,
										  750000,
										  840000,

										  940000,
										  1040000,
										  1150000,
										  1300000};
	public static readonly int[] days = { 5, 8, 10, 12, 14, 16, 18, 20, 22, 24, 25, 26, 27, 28, 29, 30 };
											
	
	
	public static readonly int startCash = 5050;
	public static readonly int startCountCustomers = 20;
	public static readonly int dCustomers = 2;
	public static readonly int startCashAtCustomer = 30;
	public static readonly int dCashAtCustomer = 30;
	public static readonly int busStopCustomers = 10;

	//0 - Bench
	//1 - Newspapers
	//2 - MusicBox
	//3 - BusStop

	public static readonly int[,] adds = {{150, 3, 0}, //Bench     (cost, customers, cars)
						      {1000, 5, 5}, //Newspapers
						      {800, 5, 4},  //MusicBox
						      {5000, 10, 0}};//BusStop
	/// <summary>
	/// Run time per attraction, indexed like the rows of adds.
	/// </summary>
	public static readonly int[] addsTime = { 4, 7, 6, 1 };

	//0 - <SmallSshop>
	//1 - <MediumShop>
	//2 - <BigShop>

	//0 - BigTv
	//1 - BigScreen
	//2 - LCD
	//3 - CompMouse
	//4 - WhiteBox
	//5 - SmallShop
	//6 - MediumShop
	//7 - BigShop
	//SSShop=0
	//MShop=1
	//BShopp=2
	public static readonly int[,,] shops = {{{ 2500, 5000, 7500 }, { 4, 8, 12 }, { 50, 75, 100 }},  //BigTv           => Cost 	 Customers 	Cars
									{{ 3000, 6000, 9000 }, { 5, 10, 15 }, { 75, 112, 149 }},//BigScreen        => Cost 	 Customers 	Cars
									{{ 7000, 14000, 21000 }, { 6, 12, 18 }, { 40, 60, 80 }},//LCD              => Cost 	 Customers 	Cars
									{{ 15000, 30000, 45000 }, { 8, 16, 24 }, { 70, 105, 140 }},//CompMouse      => Cost 	 Customers 	Cars
    								{{ 20000, 40000, 60000 }, { 10, 20, 30 }, { 25, 37, 49 }}, //WhiteBox       => Cost 	 Customers 	Cars
									{{ 25000, 50000, 75000 }, { 9, 18, 27 }, { 80, 120, 160 }},//SmallShop      => Cost 	 Customers 	Cars
									{{ 35000, 70000, 105000 }, { 8, 16, 24 }, { 100, 150, 200 }},//MediumShop   => Cost 	 Customers 	Cars
									{{ 55000, 110000, 165000 }, { 20, 40, 60 }, { 150, 225, 300 }}};//BigShop    => Cost 	 Customers 	Cars
	/// <summary>
	/// Shopping time per item, indexed like the first dimension of shops.
	/// </summary>
	public static readonly int[] shoppingTime = { 6, 8, 8, 16, 20, 12, 10, 14 };
}
