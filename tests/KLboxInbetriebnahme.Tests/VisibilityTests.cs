/*
 * Checks ParameterVisibilityDependency rules against a simulated Gen2 device. Rule builds a rule,
 * and the check lambda runs CheckDependency with the crawler and the service and OEM flags, then
 * reads GetDependencyInfo. Mode rules follow those flags, and ParameterValue rules follow the
 * device's values.
 */
using System;
using System.Collections.Generic;

using HERMES.Interface;
using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class VisibilityTests
    {
        /// <summary>
        /// The values are copied into a new list.
        /// </summary>
        private static ParameterVisibilityDependency Rule(string identifier, ushort paraId, ushort subId, params string[] values)
        {
            ParameterVisibilityDependency rule = new ParameterVisibilityDependency();
            rule.Identifier = identifier;
            rule.ParaId = paraId;
            rule.SubId = subId;
            rule.Values = new List<string>(values);
            return rule;
        }

        [Fact]
        public void Rules_FollowModesAndDeviceValues()
        {
            // Parameter 600 holds "2"; 601 holds sub values "5" (sub 0) and "7" (sub 1).
            Device dev = TestDevice.Create("Gen2", "600=2", "601=5|7");
            ParameterCrawler crawler = new ParameterCrawler(dev);
            // CheckDependency must run before GetDependencyInfo, so a reused rule answers for the
            // flags of its latest check.
            Func<ParameterVisibilityDependency, bool, bool, bool> check = (rule, isService, isOem) =>
            {
                rule.CheckDependency(crawler, dev, isService, isOem);
                return rule.GetDependencyInfo();
            };

            // TestTrue holds with neither mode set.
            Assert.True(check(Rule("TestTrue", 0, 0), false, false));
            ParameterVisibilityDependency service = Rule("ServiceMode", 0, 0);
            Assert.True(check(service, true, false));
            Assert.True(service.State);
            // The OEM flag does not satisfy ServiceMode, and State follows this latest check.
            Assert.False(check(service, false, true));
            Assert.False(service.State);
            ParameterVisibilityDependency oem = Rule("OemMode", 0, 0);
            Assert.True(check(oem, false, true));
            // OemMode mirrors ServiceMode: the service flag alone does not satisfy it.
            Assert.False(check(oem, true, false));

            // The device value is compared as text, at the rule's sub id, with each of the values.
            Assert.True(check(Rule("ParameterValue", 600, 0, "1", "2"), false, false));
            // Sub 1 of "5|7" is "7", so "7" matches.
            Assert.True(check(Rule("ParameterValue", 601, 1, "7"), false, false));
            // "5" sits at sub 0, so it does not match at sub 1.
            Assert.False(check(Rule("ParameterValue", 601, 1, "5"), false, false));
            // A parameter the device lacks reads "" through the crawler: the rule is still false.
            Assert.False(check(Rule("ParameterValue", 999, 0, ""), true, true));
        }
    }
}
