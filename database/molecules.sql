-- The molecule book: GamefieldController makes molecules.db from this file where it is missing.
CREATE TABLE Molecule (
    ID INTEGER PRIMARY KEY,
    Name TEXT NOT NULL,
    Formula TEXT NOT NULL,
    Category INTEGER NOT NULL,
    Unlocked INTEGER NOT NULL DEFAULT 0,
    Visited INTEGER NOT NULL DEFAULT 0
);

INSERT INTO Molecule (ID, Name, Formula, Category) VALUES
    (1, 'Wasser', 'H2O', 1),
    (2, 'Sauerstoff', 'O2', 1),
    (3, 'Wasserstoff', 'H2', 1),
    (4, 'Kohlenstoffdioxid', 'CO2', 1),
    (5, 'Natriumchlorid', 'NaCl', 2),
    (6, 'Aluminiumoxid', 'Al2O3', 2),
    (7, 'Eisenoxid', 'Fe2O3', 2),
    (8, 'Methan', 'CH4', 3),
    (9, 'Ethanol', 'C2H5OH', 3),
    (10, 'Glucose', 'C6H12O6', 3),
    (11, 'Ammoniak', 'NH3', 4),
    (12, 'Schwefelsäure', 'H2SO4', 4);
