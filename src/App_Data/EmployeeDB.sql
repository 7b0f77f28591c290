CREATE TABLE Project (
    ProjectID int IDENTITY(1,1) PRIMARY KEY,
    ProjectName nvarchar(100),
    ProjectLeader nvarchar(100)
);

CREATE TABLE Employee (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    Email nvarchar(100),
    Country nvarchar(50),
    ProjectID int,
    ManagerName nvarchar(100)
);
