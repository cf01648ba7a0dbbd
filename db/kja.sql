-- Schema read by the library, and the rows for the example and the tests. Times are local.
DROP TABLE IF EXISTS KJSensorDefine, KJSensorData, KJARemoting;

CREATE TABLE KJSensorDefine (
    SensorCode varchar(32) PRIMARY KEY,
    Address    varchar(64) NOT NULL,
    SensorType varchar(16) NOT NULL,
    MineCode   varchar(16) NOT NULL,
    GroupCode  varchar(16) NOT NULL
);

CREATE TABLE KJSensorData (
    SensorCode varchar(32) NOT NULL,
    MineCode   varchar(16) NOT NULL,
    GroupCode  varchar(16) NOT NULL,
    RecTime    timestamp   NOT NULL,
    DataValue  real        NOT NULL
);
CREATE INDEX KJSensorData_Time ON KJSensorData (SensorCode, RecTime);

CREATE TABLE KJARemoting (
    MineCode   varchar(16) NOT NULL,
    GroupCode  varchar(16) NOT NULL,
    ObjectName varchar(64) NOT NULL,
    ServerPort integer     NOT NULL,
    ClientPort integer     NOT NULL,
    PRIMARY KEY (MineCode, GroupCode)
);

INSERT INTO KJSensorDefine VALUES
    ('M01S001', '01A01', 'KJcG', 'M01', 'G01'),
    ('M01S002', '01A''02', 'KJcG', 'M01', 'G01'),
    ('M01S003', '01A03', 'KJcH', 'M01', 'G01'),
    ('M02S001', '02A01', 'KJcG', 'M02', 'G01');

-- One reading a minute, from 40 minutes ago to one minute ago.
INSERT INTO KJSensorData
SELECT 'M01S001', 'M01', 'G01', date_trunc('second', LOCALTIMESTAMP) - n * interval '1 minute', round(20 + 10 * sin(n / 4.0))
FROM generate_series(1, 40) AS n
UNION ALL
SELECT 'M01S002', 'M01', 'G01', date_trunc('second', LOCALTIMESTAMP) - n * interval '1 minute', round(30 + 5 * cos(n / 3.0))
FROM generate_series(1, 40) AS n
UNION ALL
SELECT 'M02S001', 'M02', 'G01', date_trunc('second', LOCALTIMESTAMP) - n * interval '1 minute', 10
FROM generate_series(1, 40) AS n;

INSERT INTO KJARemoting VALUES
    ('M01', 'G01', 'KJADataPublisher', 18085, 18086),
    ('M02', 'G01', 'KJADataPublisher', 18087, 18088);
