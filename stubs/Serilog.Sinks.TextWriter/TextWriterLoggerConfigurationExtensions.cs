/*
 * Stand-in for the package Serilog.Sinks.TextWriter, which no registry here serves: the one
 * extension that the PING core calls, WriteTo.TextWriter(writer, outputTemplate: ...). It formats
 * each event with Serilog's own MessageTemplateTextFormatter and writes it to the writer.
 */
using System.IO;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Display;

namespace Serilog
{
    public static class TextWriterLoggerConfigurationExtensions
    {
        public static LoggerConfiguration TextWriter(this LoggerSinkConfiguration sinkConfiguration, TextWriter textWriter, string outputTemplate)
        {
            return sinkConfiguration.Sink(new TextWriterSink(textWriter, new MessageTemplateTextFormatter(outputTemplate, null)));
        }

        private class TextWriterSink : ILogEventSink
        {
            private readonly TextWriter _textWriter;
            private readonly MessageTemplateTextFormatter _formatter;

            public TextWriterSink(TextWriter textWriter, MessageTemplateTextFormatter formatter)
            {
                _textWriter = textWriter;
                _formatter = formatter;
            }

            public void Emit(LogEvent logEvent)
            {
                lock (_textWriter)
                {
                    _formatter.Format(logEvent, _textWriter);
                    _textWriter.Flush();
                }
            }
        }
    }
}
