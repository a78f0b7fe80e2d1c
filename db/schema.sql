-- The site's database in MariaDB, standing in for SQL Server. Safe to run again.
CREATE DATABASE IF NOT EXISTS webadmin;
CREATE USER IF NOT EXISTS 'webadmin'@'localhost' IDENTIFIED BY 'webadmin';
GRANT ALL ON webadmin.* TO 'webadmin'@'localhost';
USE webadmin;

CREATE TABLE IF NOT EXISTS tbl_GlobalURLConfiguration
(
    nAPICallId INT NOT NULL,
    sAPICall VARCHAR(100) NOT NULL,
    sURL VARCHAR(500) NOT NULL,
    sVersion VARCHAR(20) NOT NULL,
    PRIMARY KEY (sVersion, nAPICallId)
);

CREATE TABLE IF NOT EXISTS tbl_TempGlobalConfigurationData
(
    nAPICallId INT,
    sAPICall VARCHAR(100),
    sURL VARCHAR(500)
);

DELIMITER //
CREATE OR REPLACE PROCEDURE stp_DefaultEntriesForVAPT()
BEGIN
    INSERT IGNORE INTO tbl_GlobalURLConfiguration (nAPICallId, sAPICall, sURL, sVersion) VALUES
        (1, 'GlobalUrlConfiguration', 'http://127.0.0.1:8080/GlobalUrlConfiguration.asp', '1'),
        (2, 'Login', 'http://127.0.0.1:8080/Login.aspx', '1');
END //

CREATE OR REPLACE PROCEDURE stp_GetGlobalURLConfigurationDetailsNew(IN pVersion VARCHAR(20))
BEGIN
    SELECT nAPICallId, sAPICall, sURL FROM tbl_GlobalURLConfiguration WHERE sVersion = pVersion ORDER BY nAPICallId;
END //
DELIMITER ;
