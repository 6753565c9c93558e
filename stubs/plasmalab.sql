-- Stand-in for a PlasmaLab data file (.vge, an Access database): the tables the add-in reads,
-- with three samples and three analytes (63Cu, 60Ni, 66Zn). Make a .vge from it with
--   sqlite3 demo.vge < stubs/plasmalab.sql
-- Every column after TimeStamp is an analyte, named by its mass with '_' for '.'.
-- Style 0: header rows (PrimeKey 3 holds each analyte's peak id); 1: repeat readings (Run =
-- repeat number); 2: averaged concentration; 3: RSD; 4: std dev.
CREATE TABLE t_NRDilutionCorrectedConcentrationPerAnalyte (PrimeKey INT, SampleNumber INT,
   CalcOrder INT, Style INT, Run INT, TimeStamp DATETIME,
   "62_9296" DOUBLE, "59_9308" DOUBLE, "65_926" DOUBLE);
INSERT INTO t_NRDilutionCorrectedConcentrationPerAnalyte VALUES
   (1, 0, 0, 0, 0, '2026-03-02 09:00:00', 62.9296, 59.9308, 65.926),
   (2, 0, 0, 0, 0, '2026-03-02 09:00:00', 0.1, 0.1, 0.1),
   (3, 0, 0, 0, 0, '2026-03-02 09:00:00', 11, 12, 13),
   (4, 1, 1, 1, 1, '2026-03-02 09:10:00', 10.1, 5.2, 20.4),
   (5, 1, 1, 1, 2, '2026-03-02 09:10:00', 9.9, 4.8, 19.6),
   (6, 1, 1, 2, 0, '2026-03-02 09:10:00', 10.0, 5.0, 20.0),
   (7, 1, 1, 3, 0, '2026-03-02 09:10:00', 1.41, 5.66, 2.83),
   (8, 1, 1, 4, 0, '2026-03-02 09:10:00', 0.141, 0.283, 0.566),
   (9, 2, 2, 1, 1, '2026-03-02 09:20:00', 2.6, 0.31, 7.7),
   (10, 2, 2, 1, 2, '2026-03-02 09:20:00', 2.4, 0.29, 7.3),
   (11, 2, 2, 2, 0, '2026-03-02 09:20:00', 2.5, 0.3, 7.5),
   (12, 2, 2, 3, 0, '2026-03-02 09:20:00', 5.66, 4.71, 3.77),
   (13, 2, 2, 4, 0, '2026-03-02 09:20:00', 0.141, 0.0141, 0.283),
   (14, 3, 3, 1, 1, '2026-03-02 09:30:00', 0.52, 1.05, 3.1),
   (15, 3, 3, 1, 2, '2026-03-02 09:30:00', 0.48, 0.95, 2.9),
   (16, 3, 3, 2, 0, '2026-03-02 09:30:00', 0.5, 1.0, 3.0),
   (17, 3, 3, 3, 0, '2026-03-02 09:30:00', 5.66, 7.07, 4.71),
   (18, 3, 3, 4, 0, '2026-03-02 09:30:00', 0.0283, 0.0707, 0.141);
CREATE TABLE t_SampleList (SL_SampleNumber INT, SL_SampleLabel TEXT);
INSERT INTO t_SampleList VALUES (1, 'Std 1'), (2, 'River water'), (3, 'QC check');
-- LS_SampleType: 2 calibration standard, 4 unknown, any other is shown as its number.
CREATE TABLE t_LogicalSamples (LS_SampleId INT, LS_Dilution DOUBLE, LS_SampleType INT);
INSERT INTO t_LogicalSamples VALUES (1, 1.0, 2), (2, 10.0, 4), (3, 2.5, 7);
-- A peak id names an isotope only together with its mass (peak 11 at 64.9278 is 65Cu).
CREATE TABLE t_DatabaseSelectableAnalyteIsotopes (DSAI_PeakId INT, DSAI_Mass DOUBLE, DSAI_Symbol TEXT);
INSERT INTO t_DatabaseSelectableAnalyteIsotopes VALUES
   (11, 64.9278, '65Cu'), (11, 62.9296, '63Cu'), (12, 59.9308, '60Ni'), (13, 65.926, '66Zn');
