/*
 * Round-trips a mailing's incoming-mail settings through a save and a fresh server. Each test
 * builds acceptance conditions, rules or actions on a mailing in the account of its own and calls
 * Save inside a using block. It then reads the result in one of two ways: the MessageProcessor
 * element of the saved .mil file, through SavedProcessor, or the mailing as a new ServerManager
 * instance loads it, through Reloaded. Both read what was written to disk, so Save must run before
 * either of them. SavedWith bundles creating, saving and reloading for tests that only need
 * top-level conditions. Assigned, SenderIsInField and AssertSenderIsInField build and check the
 * column conditions that record conditions and record actions share.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// J31 and J32: what a mailing accepts of its incoming mail and the rules it runs on it, saved
    /// in the mailing and read back by a new server, and the XML each condition and action saves.
    /// </summary>
    [Collection("Server")]
    public class IncomingJobTests
    {
        /// <summary>
        /// Shared by the Server collection; only its PubDir is used here, as the root under which
        /// each mailing's folder is written and read.
        /// </summary>
        private readonly ServerFixture _fixture;

        public IncomingJobTests(ServerFixture fixture)
        {
            _fixture = fixture;
            // An account of its own, so that the mailings made here are not listed among acme's.
            Directory.CreateDirectory(Path.Combine(fixture.PubDir, Account));
        }

        /// <summary>
        /// Name of the account folder the constructor creates under PubDir; CreateMailing, Reloaded
        /// and SavedProcessor all address mailings through it.
        /// </summary>
        private const string Account = "incoming";

        /// <summary>
        /// Loads the mailing through a brand-new server instance, so what comes back was parsed
        /// from the saved files and not kept from the session that saved it.
        /// </summary>
        private static Mailing Reloaded(string name)
        {
            return ServerManager.CreateInstance().Accounts[Account].Mailings[name];
        }

        private XmlElement SavedProcessor(string name)
        {
            XmlDocument mil = new XmlDocument();
            // The path is the account@mailing folder, its Project subfolder and mailing.mil; for
            // example, mailing "Values" is read from incoming@Values/Project/Values.mil.
            mil.Load(Path.Combine(_fixture.PubDir, Account + "@" + name, "Project", name + ".mil"));
            // Callers select Filtering/... or Rules/... paths below this element; if the element
            // is missing the cast yields null and the caller's next call fails.
            return (XmlElement)mil.DocumentElement.SelectSingleNode("MessageProcessor");
        }

        /// <summary>
        /// Creates the mailing, appends the conditions to the top-level incoming conditions in the
        /// order given, saves, disposes the session and returns the reloaded copy; tests then index
        /// the read conditions by that same order.
        /// </summary>
        private Mailing SavedWith(string name, params IncomingCondition[] conditions)
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts[Account].CreateMailing(name);
                mailing.MessageProcessor.IncomingConditions.AddRange(conditions);
                mailing.Save();
            }
            return Reloaded(name);
        }

        [Fact]
        public void J31_QueuesAndAcceptanceConditionsAreReadBackFromTheMailing()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts[Account].CreateMailing("Intake");
                MessageProcessor processor = mailing.MessageProcessor;
                // A new mailing starts with exactly these two incoming queues in this order; the
                // read-back check compares subscription flags by position, so it depends on this
                // order too.
                Assert.Equal(new[] { "Replies", "Bounces" }, processor.IncomingQueueSubscriptions.Select(s => s.Name));
                // Subscribing only the second queue makes the expected read-back pattern false,
                // true, which shows the flag is kept per queue and not shared.
                processor.IncomingQueueSubscriptions.First(s => s.Name == "Bounces").Subscribed = true;
                // Action and Operator belong to the collection itself and are saved alongside its
                // conditions; both are checked after the reload.
                processor.IncomingConditions.Action = IncomingAvailableAction.Conditions;
                processor.IncomingConditions.Operator = IncomingBooleanOperator.And;
                // CommaSeparatedValues keeps its source text, and the read-back compares
                // StringValue with the same string, spaces included.
                processor.IncomingConditions.Add(new SubjectCondition { Relation = new Relation(RelationType.ContainsAny), Value = new CommaSeparatedValues("unsubscribe, remove me") });
                processor.IncomingConditions.Add(new HeaderCondition("X-List") { Relation = new Relation(RelationType.IsNotEmpty) });
                // Size and unit are saved separately: 20 with KiloByte must read back as 20 and
                // KiloByte, not as a byte count.
                processor.IncomingConditions.Add(new SizeCondition { Relation = new Relation(RelationType.IsLowerOrEqual), Size = 20, Type = ByteType.KiloByte });
                mailing.Save();
            }

            // From here on, every value comes from the saved mailing through a new server.
            MessageProcessor read = Reloaded("Intake").MessageProcessor;
            Assert.Equal(new[] { false, true }, read.IncomingQueueSubscriptions.Select(s => s.Subscribed));
            IncomingConditionCollection conditions = read.IncomingConditions;
            Assert.Equal(IncomingAvailableAction.Conditions, conditions.Action);
            Assert.Equal(IncomingBooleanOperator.And, conditions.Operator);
            Assert.Equal(3, conditions.Count);
            // Assert.IsType checks the exact class and casts in one step, so the position of each
            // condition is part of what is tested.
            SubjectCondition subject = Assert.IsType<SubjectCondition>(conditions[0]);
            Assert.Equal(RelationType.ContainsAny, subject.Relation.Type);
            Assert.Equal("unsubscribe, remove me", subject.Value.StringValue);
            HeaderCondition header = Assert.IsType<HeaderCondition>(conditions[1]);
            Assert.Equal("X-List", header.Name);
            Assert.Equal(RelationType.IsNotEmpty, header.Relation.Type);
            SizeCondition size = Assert.IsType<SizeCondition>(conditions[2]);
            Assert.Equal(20, size.Size);
            Assert.Equal(ByteType.KiloByte, size.Type);
        }

        [Fact]
        public void J32_RulesAreReadBackInTheirOrderWithTheirConditionsAndActions()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                // This overload with true as its second argument gives the mailing a receivers
                // list at Receivers[0]; the read-back check shows its name is "Receivers list".
                Mailing mailing = server.Accounts[Account].CreateMailing("Rules", false, true, false, false, null, null, null);
                IncomingRule unsubscribe = new IncomingRule { Name = "Unsubscribe requests" };
                unsubscribe.Conditions.Operator = IncomingBooleanOperator.And;
                unsubscribe.Conditions.Add(new SubjectCondition { Value = new CommaSeparatedValues("unsubscribe") });
                // Matches when that list holds a record whose Email field is the sender's address;
                // WhereConditions selects the record.
                RecordExistCondition exists = new RecordExistCondition { Type = RecordActionListType.Receivers, ListName = mailing.Receivers[0].Name };
                exists.WhereConditions.Add(SenderIsInField("Email"));
                unsubscribe.Conditions.Add(exists);
                // The delete action uses the same list and the same where-field as the condition,
                // through WhereFields instead of WhereConditions.
                DeleteRecordAction delete = new DeleteRecordAction { Type = RecordActionListType.Receivers, ListName = mailing.Receivers[0].Name };
                delete.WhereFields.Add(SenderIsInField("Email"));
                unsubscribe.Actions.Add(delete);
                // Actions keep the order they were added in: on reload the delete comes first and
                // the move second.
                unsubscribe.Actions.Add(new MoveMessageAction { Folder = "Unsubscribed" });

                // Enabled false is saved and read back; the other rule keeps its default, which
                // reads back as true.
                IncomingRule questions = new IncomingRule { Name = "Questions", Enabled = false };
                // Receivers is an untyped ArrayList; the read-back casts each item to string and
                // compares them in order.
                questions.Actions.Add(new ForwardMessageAction { Receivers = new ArrayList { "team@example.com", "help@example.com" }, AsReply = false });
                questions.Actions.Add(new LogEventAction { Text = "A question came in" });
                questions.Actions.Add(new StopProcessingRulesAction());

                IncomingRuleCollection rules = mailing.MessageProcessor.IncomingRules;
                // First is saved as the collection's action and checked after the reload.
                rules.Action = IncomingRuleOperator.First;
                rules.Add(unsubscribe);
                rules.Add(questions);
                // MoveUp(1) swaps the rule at index 1 with the one above it, so the saved order is
                // Questions, then Unsubscribe requests.
                rules.MoveUp(1);
                mailing.Save();
            }

            IncomingRuleCollection read = Reloaded("Rules").MessageProcessor.IncomingRules;
            Assert.Equal(IncomingRuleOperator.First, read.Action);
            // Order and names together show that the move was saved and not only made in memory.
            Assert.Equal(new[] { "Questions", "Unsubscribe requests" }, read.Select(r => r.Name));
            Assert.False(read[0].Enabled);
            ForwardMessageAction forward = Assert.IsType<ForwardMessageAction>(read[0].Actions[0]);
            Assert.Equal(new[] { "team@example.com", "help@example.com" }, forward.Receivers.Cast<string>());
            Assert.False(forward.AsReply);
            Assert.Equal("A question came in", Assert.IsType<LogEventAction>(read[0].Actions[1]).Text);
            Assert.IsType<StopProcessingRulesAction>(read[0].Actions[2]);

            // The collection can also be indexed by rule name, which does not depend on the order
            // checked above.
            IncomingRule rule = read["Unsubscribe requests"];
            Assert.True(rule.Enabled);
            Assert.Equal(IncomingBooleanOperator.And, rule.Conditions.Operator);
            Assert.Equal("unsubscribe", Assert.IsType<SubjectCondition>(rule.Conditions[0]).Value.StringValue);
            RecordExistCondition record = Assert.IsType<RecordExistCondition>(rule.Conditions[1]);
            Assert.Equal(RecordActionListType.Receivers, record.Type);
            AssertSenderIsInField("Email", record.WhereConditions);
            DeleteRecordAction deleteRead = Assert.IsType<DeleteRecordAction>(rule.Actions[0]);
            Assert.Equal("Receivers list", deleteRead.ListName);
            AssertSenderIsInField("Email", deleteRead.WhereFields);
            Assert.Equal("Unsubscribed", Assert.IsType<MoveMessageAction>(rule.Actions[1]).Folder);
        }

        [Fact]
        public void RecordActionsKeepTheValuesOfTheirFieldsWhenReadAndSavedAgain()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts[Account].CreateMailing("Subscribe", false, true, false, false, null, null, null);
                // InsertFields assigns the values of a new record; here Email takes the value of
                // the body field Email.
                AddRecordAction add = new AddRecordAction { Type = RecordActionListType.Receivers, ListName = mailing.Receivers[0].Name };
                add.InsertFields.Add(Assigned("Email", new BodyFieldValue("Email")));
                UpdateRecordAction update = new UpdateRecordAction { Type = RecordActionListType.Receivers, ListName = mailing.Receivers[0].Name };
                // On update, WhereFields picks the records and UpdateFields assigns their new
                // values.
                update.WhereFields.Add(SenderIsInField("Email"));
                update.UpdateFields.Add(Assigned("FirstName", new DynamicValue(DynamicValueType.FromFirstName)));
                IncomingRule rule = new IncomingRule { Name = "Subscribe" };
                List list = mailing.Receivers[0];
                // The condition copies the list's connection details by hand; its connection
                // string is the encrypted form, and after two saves it must still equal the list's
                // encrypted string.
                rule.Conditions.Add(new RecordMissingCondition { Type = RecordActionListType.Ado, ConnectionString = list.EncryptedConnectionString, Password = list.Password, SqlQuery = list.SqlQuery });
                rule.Actions.Add(add);
                rule.Actions.Add(update);
                mailing.MessageProcessor.IncomingRules.Add(rule);
                mailing.Save();
            }
            // A new session reads the rule and saves the mailing again.
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts[Account].Mailings["Subscribe"];
                // Reading and saving again with no change is the step under test: every value must
                // survive being parsed and written a second time.
                Assert.Single(mailing.MessageProcessor.IncomingRules);
                mailing.Save();
            }

            Mailing reloaded = Reloaded("Subscribe");
            IncomingRule read = reloaded.MessageProcessor.IncomingRules["Subscribe"];
            // Compares against the connection string of the list as reloaded, so both sides went
            // through the same two saves.
            Assert.Equal(reloaded.Receivers[0].EncryptedConnectionString, Assert.IsType<RecordMissingCondition>(Assert.Single(read.Conditions)).ConnectionString);
            // A BodyFieldValue for Email reads back with the StringValue body:Email, and the
            // DynamicValue FromFirstName below as dynamic:FromFirstName.
            Assert.Equal("body:Email", Assert.IsAssignableFrom<ColumnCondition>(Assert.Single(Assert.IsType<AddRecordAction>(read.Actions[0]).InsertFields)).Value.StringValue);
            UpdateRecordAction updated = Assert.IsType<UpdateRecordAction>(read.Actions[1]);
            AssertSenderIsInField("Email", updated.WhereFields);
            Assert.Equal("dynamic:FromFirstName", Assert.IsAssignableFrom<ColumnCondition>(Assert.Single(updated.UpdateFields)).Value.StringValue);
        }

        /// <summary>
        /// GetColumnCondition picks the ColumnCondition class for a VarWChar field; only field name
        /// and value are set, so the relation keeps whatever the factory gives it.
        /// </summary>
        private static ColumnCondition Assigned(string field, FieldValue value)
        {
            ColumnCondition condition = ColumnCondition.GetColumnCondition(new FieldType("VarWChar"));
            condition.FieldName = field;
            condition.Value = value;
            return condition;
        }

        /// <summary>
        /// Adds the relation Is to an assignment whose value is the sender's address, so the field
        /// must equal the sender.
        /// </summary>
        private static ColumnCondition SenderIsInField(string field)
        {
            ColumnCondition condition = Assigned(field, new DynamicValue(DynamicValueType.FromEmail));
            condition.Relation = new Relation(RelationType.Is);
            return condition;
        }

        /// <summary>
        /// Requires exactly one condition of a ColumnCondition type, with the given field, relation
        /// Is and the value string dynamic:FromEmail that SenderIsInField produces.
        /// </summary>
        private static void AssertSenderIsInField(string field, IncomingRecordConditionCollection conditions)
        {
            ColumnCondition condition = Assert.IsAssignableFrom<ColumnCondition>(Assert.Single(conditions));
            Assert.Equal(field, condition.FieldName);
            Assert.Equal(RelationType.Is, condition.Relation.Type);
            Assert.Equal("dynamic:FromEmail", condition.Value.StringValue);
        }

        [Fact]
        public void WhatTheMailingAcceptsIsSavedAsTheEnginesActionAndReadBack()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts[Account].CreateMailing("Accept");
                // Save is set here, but the file holds the action runscript and the reload gives
                // Script: Save is written as the same action the reader maps to Script, so it does
                // not come back as itself.
                mailing.MessageProcessor.IncomingConditions.Action = IncomingAvailableAction.Save;
                mailing.Save();
            }
            // The mail that the global script accepts: saved as the script's action.
            Assert.Equal("runscript", ((XmlElement)SavedProcessor("Accept").SelectSingleNode("Filtering")).GetAttribute("action"));
            Assert.Equal(IncomingAvailableAction.Script, Reloaded("Accept").MessageProcessor.IncomingConditions.Action);
        }

        /// <summary>
        /// Each row gives a relation and the expected starts of the lodate and hidate attributes;
        /// an empty string means that attribute must be absent.
        /// </summary>
        [Theory]
        [InlineData(RelationType.Is, "2026-03-01", "2026-03-01")]
        [InlineData(RelationType.IsLowerOrEqual, "", "2026-03-01")]
        [InlineData(RelationType.IsHigherOrEqual, "2026-03-01", "")]
        [InlineData(RelationType.IsBetween, "2026-03-01", "2026-04-30")]
        public void DateConditionSavesItsBoundsByRelationAndReadsTheRelationBackFromThem(RelationType relation, string low, string high)
        {
            // The relation is part of the name, so each row saves its own mailing and file.
            string name = "Date " + relation;
            // Both bounds are always set; only the relation decides which of them are written.
            SavedWith(name, new DateCondition { Relation = new Relation(relation), BeginDate = new DateTime(2026, 3, 1), EndDate = new DateTime(2026, 4, 30) });

            XmlElement date = (XmlElement)SavedProcessor(name).SelectSingleNode("Filtering/Conditions/Date");
            // StartsWith with an empty prefix passes on any value, including the empty string
            // GetAttribute returns for a missing attribute, so the HasAttribute checks below carry
            // the absent case.
            Assert.StartsWith(low, date.GetAttribute("lodate"));
            Assert.StartsWith(high, date.GetAttribute("hidate"));
            Assert.Equal(low.Length == 0, !date.HasAttribute("lodate"));
            Assert.Equal(high.Length == 0, !date.HasAttribute("hidate"));
            // The relation is not saved as such; it is rebuilt from which bounds are present, for
            // example only hidate gives IsLowerOrEqual.
            DateCondition read = (DateCondition)Reloaded(name).MessageProcessor.IncomingConditions[0];
            Assert.Equal(relation, read.Relation.Type);
            // With one bound saved, that bound holds BeginDate whichever attribute it is in, so
            // BeginDate is checked on every row and EndDate only when both are saved; .Date drops
            // any time of day.
            Assert.Equal(new DateTime(2026, 3, 1), read.BeginDate.Date);
            if (relation == RelationType.IsBetween)
                Assert.Equal(new DateTime(2026, 4, 30), read.EndDate.Date);
        }

        [Fact]
        public void SizePrioritySmimeAndScheduleConditionsSaveTheirValues()
        {
            // 336 bits with the first, index 47 and the last set, so both ends and a middle
            // position are checked after the reload.
            BitArray schedule = new BitArray(336);
            schedule[0] = schedule[47] = schedule[335] = true;
            SavedWith("Values",
                new SizeCondition { Relation = new Relation(RelationType.IsHigherOrEqual), Size = 2, Type = ByteType.MegaByte },
                new PriorityCondition { Relation = new Relation(RelationType.IsHigher), Priority = new PriorityValue(PriorityType.High) },
                new SMimeCondition { Signed = true, Encrypted = false },
                new ScheduleCondition { Schedule = schedule });

            XmlElement conditions = (XmlElement)SavedProcessor("Values").SelectSingleNode("Filtering/Conditions");
            // Size with IsHigherOrEqual is saved as a min attribute holding number and unit, and
            // with no max.
            Assert.Equal("2 MB", ((XmlElement)conditions.SelectSingleNode("Size")).GetAttribute("min"));
            Assert.False(((XmlElement)conditions.SelectSingleNode("Size")).HasAttribute("max"));
            Assert.Equal("2", ((XmlElement)conditions.SelectSingleNode("Priority")).GetAttribute("value"));
            // Booleans are written as yes and no.
            Assert.Equal("yes", ((XmlElement)conditions.SelectSingleNode("SMime")).GetAttribute("signed"));
            Assert.Equal("no", ((XmlElement)conditions.SelectSingleNode("SMime")).GetAttribute("encrypted"));

            IncomingConditionCollection read = Reloaded("Values").MessageProcessor.IncomingConditions;
            SizeCondition size = (SizeCondition)read[0];
            Assert.Equal(RelationType.IsHigherOrEqual, size.Relation.Type);
            Assert.Equal(ByteType.MegaByte, size.Type);
            Assert.Equal(PriorityType.High, ((PriorityCondition)read[1]).Priority.Value);
            Assert.Equal(RelationType.IsHigher, ((PriorityCondition)read[1]).Relation.Type);
            Assert.True(((SMimeCondition)read[2]).Signed);
            BitArray readSchedule = ((ScheduleCondition)read[3]).Schedule;
            Assert.Equal(336, readSchedule.Count);
            // Exactly the three set positions come back true, which shows the bit order survives
            // the save.
            Assert.Equal(new[] { 0, 47, 335 }, Enumerable.Range(0, 336).Where(i => readSchedule[i]));
        }

        [Fact]
        public void DeliveryNotificationConditionKeepsItsKindsAndStatusWithItsComment()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts[Account].CreateMailing("Dsn");
                IncomingRule rule = new IncomingRule { Name = "Bounces" };
                // Status and comment are saved together in one status attribute, the comment in
                // parentheses after the status, and are split apart again on read.
                rule.Conditions.Add(new DsnCondition { Dsn = true, Failed = true, Delayed = true, DsnStatus = "5.1.*", DsnComment = "bad address" });
                // A second condition with its kinds false, to show that a condition without DSN is
                // kept and reads back with no matching status.
                rule.Conditions.Add(new DsnCondition { Dsn = false, Failed = false });
                rule.Actions.Add(new DeleteMessageAction());
                mailing.MessageProcessor.IncomingRules.Add(rule);
                mailing.Save();
            }

            // SelectSingleNode returns the first DSN element, which is the condition added first.
            XmlElement dsn = (XmlElement)SavedProcessor("Dsn").SelectSingleNode("Rules/Rule/Conditions/DSN");
            Assert.Equal("yes", dsn.GetAttribute("dsn"));
            Assert.Equal("5.1.* (bad address)", dsn.GetAttribute("status"));
            IncomingRuleConditionCollection read = Reloaded("Dsn").MessageProcessor.IncomingRules[0].Conditions;
            DsnCondition failed = (DsnCondition)read[0];
            Assert.True(failed.Dsn && failed.Failed && failed.Delayed);
            // Kinds that were not set read back false.
            Assert.False(failed.Delivered || failed.Relayed || failed.Expanded || failed.Any);
            Assert.Equal("5.1.*", failed.DsnStatus);
            Assert.Equal("bad address", failed.DsnComment);
            DsnCondition none = (DsnCondition)read[1];
            Assert.False(none.Dsn);
            Assert.False(none.MatchingStatus);
        }

        [Fact]
        public void FieldConditionWithoutValueSavesNoValueAndWhatCannotBeReadBackIsLeftOut()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts[Account].CreateMailing("Fields", false, true, false, false, null, null, null);
                IncomingRule rule = new IncomingRule { Name = "Missing" };
                RecordMissingCondition missing = new RecordMissingCondition { Type = RecordActionListType.Receivers, ListName = "Receivers list" };
                ColumnCondition empty = SenderIsInField("Email");
                // IsNull takes no value, so the Field element is saved without a value attribute
                // even though the condition holds one.
                empty.Relation = new Relation(RelationType.IsNull);
                missing.WhereConditions.Add(empty);
                rule.Conditions.Add(missing);
                // A record condition is read back through the list it names, which this mailing lacks.
                rule.Conditions.Add(new RecordExistCondition { Type = RecordActionListType.Blacklist, ListName = "Blocked" });
                rule.Actions.Add(new DeleteMessageAction());
                mailing.MessageProcessor.IncomingRules.Add(rule);
                // A rule with an empty name; it is still written to the file but is not read back.
                mailing.MessageProcessor.IncomingRules.Add(new IncomingRule { Name = "" });
                mailing.Save();
            }

            XmlElement processor = SavedProcessor("Fields");
            // Both rules are in the file, the nameless one included.
            Assert.Equal(2, processor.SelectNodes("Rules/Rule").Count);
            XmlElement field = (XmlElement)processor.SelectSingleNode("Rules/Rule/Conditions/RecordAbsent/Where/Field");
            Assert.Equal("IsNull", field.GetAttribute("relation"));
            Assert.False(field.HasAttribute("value"));
            // The blacklist condition is written to the file even though it cannot be read back.
            Assert.Equal("blacklist", ((XmlElement)processor.SelectSingleNode("Rules/Rule/Conditions/RecordPresent/DataSource")).GetAttribute("type"));

            // One rule comes back: the nameless one is dropped, and of the first rule's two
            // conditions only the missing-record one survives, because the other names a list the
            // mailing lacks.
            IncomingRule only = Assert.Single(Reloaded("Fields").MessageProcessor.IncomingRules);
            RecordMissingCondition readMissing = Assert.IsType<RecordMissingCondition>(Assert.Single(only.Conditions));
            Assert.Equal(RelationType.IsNull, ((ColumnCondition)readMissing.WhereConditions[0]).Relation.Type);
            Assert.IsType<DeleteMessageAction>(Assert.Single(only.Actions));
        }
    }
}
