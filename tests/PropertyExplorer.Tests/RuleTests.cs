/*
 * Tests how the property grid handles a selected valve row. Each test first picks a row through
 * the shell's map view, then reads that row's grid entries. Two tests check the entries' type
 * converters for domain columns and status columns. The third test fires a table-synchronizing
 * event and checks which row the grid shows afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;
using LANNOLOR.Welrilio.DataModule.Interface;
using LANNOLOR.Welrilio.DataModule.Interface.EventArgs;

namespace PropertyExplorer.Tests
{
    public class RuleTests : ShellTest
    {
        /// <summary>
        /// Invariant culture keeps the conversions independent of the test machine's culture.
        /// </summary>
        private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

        [Fact]
        public void DomainConverterMapsTextsAndCodesAndOffersTheFilteredDomain()
        {
            Shell.MapView.SelectedIndex = 0;
            var material = Entry("Material");
            var converter = material.PropertyDescriptor.Converter;

            Assert.Equal(new[] { "Steel", "Cast iron" }, converter.GetStandardValues(material).Cast<string>());
            Assert.Equal("2", converter.ConvertFrom(material, Culture, "Cast iron"));
            // The test expects text outside the domain to convert to "0" rather than throw.
            Assert.Equal("0", converter.ConvertFrom(material, Culture, "Gold"));
            Assert.Equal("PVC", converter.ConvertTo(material, Culture, "3", typeof(string)));
            // A code with no domain entry is expected to come back unchanged.
            Assert.Equal("7", converter.ConvertTo(material, Culture, "7", typeof(string)));

            Shell.MapView.SelectedIndex = 1;
            // A fresh entry is needed because the converter takes the selected row from its
            // context. With the second row selected, the same text "Steel" maps to code "4".
            Assert.Equal("4", converter.ConvertFrom(Entry("Material"), Culture, "Steel"));
        }

        [Fact]
        public void StatusCodeConverterMapsNamesAndCodesOfStatusColumnsOnly()
        {
            Shell.MapView.SelectedIndex = 0;
            var condition = Entry("Condition");
            var converter = condition.PropertyDescriptor.Converter;

            Assert.Equal(new[] { "Good", "Fair", "Poor" }, converter.GetStandardValues(condition).Cast<string>());
            Assert.Equal("Fair", converter.ConvertTo(condition, Culture, "2", typeof(string)));
            Assert.Equal("wet", converter.ConvertTo(condition, Culture, "wet", typeof(string)));
            // Kind is not a status column, so this converter is expected to refuse it.
            Assert.Throws<NotSupportedException>(() => converter.ConvertFrom(Entry("Kind"), Culture, "Good"));
        }

        [Fact]
        public void RegroupFollowsTheShownRowToItsNewMuid()
        {
            Shell.MapView.SelectedIndex = 0;
            var args = new DbCmdEventArgs();
            // One regroup action joins two muids with a semicolon. The test expects the grid to
            // end up showing the third valve.
            args.TableActionMuids["Valves"] = new List<ActionMuid> { new ActionMuid(DbAction.ReGroupMessage, Muid(2) + ";" + Muid(0)) };
            Shell.Fire("DbTableSynchronizing", Shell, args);

            Assert.Equal("Valve 3", Value("Name"));
        }
    }
}
