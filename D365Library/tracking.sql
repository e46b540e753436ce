CREATE TABLE "Operations" ("Id" uuid PRIMARY KEY, "Operation" text, "ErrorCode" integer NOT NULL, "Message" text);
CREATE TABLE "Attempts" ("Id" uuid PRIMARY KEY, "OperationId" uuid NOT NULL);
CREATE TABLE "RetryPolicies" ("ErrorCode" integer PRIMARY KEY);
CREATE TABLE "ErrorRules" ("Id" integer PRIMARY KEY);
