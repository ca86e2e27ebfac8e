/*
 * Checks the condition language through ConditionParser. Malformed text must fail in Parse with a
 * fixed message. Parsed conditions must evaluate file checks and nesting, while unknown names and
 * missing parameters fail only once Evaluate runs.
 */
using System;
using PingDriver;
using Xunit;

namespace DeskUpdate.Tests
{
    public class ConditionTests
    {
        /// <summary>
        /// Parse returns a task; GetAwaiter().GetResult() blocks on it and rethrows a parse error
        /// as the exception itself, not wrapped in an AggregateException.
        /// </summary>
        private static Condition Parse(string text) => ConditionParser.Parse(text).GetAwaiter().GetResult();

        [Theory]
        [InlineData("fileexists()", "PARSER: Illegal character f")]
        [InlineData("@fileexists(@path:\"x)", "PARSER: Unterminated string constant")]
        [InlineData("@fileexists(@path:\"\\x\")", "PARSER: Unknown escape sequence")]
        [InlineData("@fileexists(@path \"x\")", "PARSER: ':' expected")]
        [InlineData("@fileexists(@path:@x)", "PARSER: string expected")]
        [InlineData("@fileexists(\"x\")", "PARSER: Identifier expected")]
        [InlineData("@fileexists)", "PARSER: '(' expected")]
        [InlineData("@not(@and(), @and())", "PARSER: Not requires exactly one argument")]
        [InlineData("@and() @and()", "PARSER: Characters after condition")]
        [InlineData("@and(@and() @and())", "PARSER: ( 'or' expected")]
        public void Parse_RejectsMalformedConditions(string text, string message)
        {
            // Assert.Throws matches the exact type, so each of these errors must be a plain
            // Exception and not a subclass.
            Assert.Equal(message, Assert.Throws<Exception>(() => Parse(text)).Message);
        }

        [Fact]
        public void Evaluate_CallsConditionsByNameWithTheirParametersAndRejectsUnknownOnesAndMissingParameters()
        {
            var file = typeof(ConditionTests).Assembly.Location;
            // Names and parameter keys are matched ignoring case, so @OR, @FileExists and @PATH
            // act as their lowercase forms. The test assembly's own location is a file that is
            // sure to exist.
            Assert.True(Parse($"@OR(@FileExists(@PATH:\"{file}\"), @not(@and()))").Evaluate(null));
            Assert.False(Parse("@and(@fileexists(@path:\"/no/such/file\"), @and())").Evaluate(null));

            // @reboot() parses without error; the unknown name is only rejected once Evaluate
            // runs.
            Assert.Equal(ErrorCode.UnknownCondition, Assert.Throws<UnknownConditionError>(() => Parse("@reboot()").Evaluate(null)).ErrorCode);
            // The only key given is file, not path, so path counts as missing.
            var missing = Assert.Throws<MissingParameterError>(() => Parse("@fileexists(@file:\"/\")").Evaluate(null));
            Assert.Equal("Missing parameter for condition fileexists: path", missing.ErrorReason);
        }
    }
}
