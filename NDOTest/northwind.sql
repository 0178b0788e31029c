-- Northwind test schema for MariaDB (tables Customers, Products, Region; no data).

CREATE TABLE IF NOT EXISTS `Customers` (
  `CustomerID`   NCHAR(5)     NOT NULL PRIMARY KEY,
  `CompanyName`  NVARCHAR(40) NOT NULL,
  `ContactName`  NVARCHAR(30) NULL,
  `ContactTitle` NVARCHAR(30) NULL,
  `Address`      NVARCHAR(60) NULL,
  `City`         NVARCHAR(15) NULL,
  `Region`       NVARCHAR(15) NULL,
  `PostalCode`   NVARCHAR(10) NULL,
  `Country`      NVARCHAR(15) NULL,
  `Phone`        NVARCHAR(24) NULL,
  `Fax`          NVARCHAR(24) NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Products` (
  `ProductID`       INT           NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `ProductName`     NVARCHAR(40)  NOT NULL,
  `SupplierID`      INT           NULL,
  `CategoryID`      INT           NULL,
  `QuantityPerUnit` NVARCHAR(20)  NULL,
  `UnitPrice`       DECIMAL(19,4) NULL DEFAULT 0,
  `UnitsInStock`    SMALLINT      NULL DEFAULT 0,
  `UnitsOnOrder`    SMALLINT      NULL DEFAULT 0,
  `ReorderLevel`    SMALLINT      NULL DEFAULT 0,
  `Discontinued`    TINYINT(1)    NOT NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Region` (
  `RegionID`          INT       NOT NULL PRIMARY KEY,
  `RegionDescription` NCHAR(50) NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
