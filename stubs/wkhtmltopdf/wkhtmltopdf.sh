#!/bin/sh
# Stand-in for the HTML-to-PDF converter the report ships: hands the work to the system's wkhtmltopdf.
exec wkhtmltopdf "$@"
